/*
 * Writes a workbook as an Office Open XML spreadsheet package. Save writes each part with an
 * XmlWriter into a memory or temporary-file stream and adds it to the zip, finishing with the
 * workbook relationships and the content-types part. While the sheets are written, _domain names
 * the current part, _relations collects part paths per domain, _extensions collects the file
 * extensions met, and _media caches stored images, so the closing parts can list everything
 * written. Relationship ids are computed in two places: SaveSheet numbers hyperlink, drawing and
 * VML references, and Save and the relationship writers must produce the same numbers.
 */
#region Ex UsingDirectives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using C1.Zip;
#endregion

namespace C1.ZenraFen
{
	/// <summary>
	/// Writes a BelbeNix as an Office Open XML package. Each part is written to its own stream and
	/// added to the zip, and the relations and extensions collected along the way produce the
	/// content types part at the end.
	/// </summary>
	internal class OpenXmlWriter
	{
        #region fields
        /// <summary>
        /// Multiplies sheet offsets, sizes and picture line widths into the integer values written
        /// to colOff, rowOff, off, ext and ln; for example an offset of 10 is written as 6350.
        /// </summary>
        internal const int Coefficient = 635;
        /// <summary>
        /// Namespace URIs for the package, spreadsheet, drawing and property vocabularies. Every
        /// part writer uses these constants, so prefixes and default namespaces stay the same
        /// across parts.
        /// </summary>
        internal const string _nsMain = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        internal const string _nsRelationships = "http://schemas.openxmlformats.org/package/2006/relationships";
        internal const string _nsOfficeRelationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        internal const string _nsContextType = "http://schemas.openxmlformats.org/package/2006/content-types";
        internal const string _nsMainDrawing = "http://schemas.openxmlformats.org/drawingml/2006/main";
        internal const string _nsSheetDrawing = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
        internal const string _nsExProperties = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";
        internal const string _nsPropsVTypes = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";
        internal const string _nsCoreProps = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
        internal const string _nsDc = "http://purl.org/dc/elements/1.1/";
        internal const string _nsDcTerms = "http://purl.org/dc/terms/";
        internal const string _nsDcMiType = "http://purl.org/dc/dcmitype/";
        internal const string _nsXsi = "http://www.w3.org/2001/XMLSchema-instance";
        /// <summary>
        /// The three VML-era namespaces are used only by SaveCanvasVml, which declares them as the
        /// v, o and x prefixes.
        /// </summary>
        internal const string _nsVml = "urn:schemas-microsoft-com:vml";
        internal const string _nsOffice = "urn:schemas-microsoft-com:office:office";
        internal const string _nsExcel = "urn:schemas-microsoft-com:office:excel";
        /// <summary>
        /// Maps a file extension to the content type written as a Default entry in
        /// [Content_Types].xml. The vml, bin and image extensions are added the first time such a
        /// part is written, so SaveContextType can only run after every part.
        /// </summary>
        private Dictionary<string, string> _extensions;
        /// <summary>
        /// Part paths keyed by domain. The xl list collects worksheets, drawings and sharedStrings
        /// and drives the Override entries. A drawingN or vmlDrawingN key is created when that part
        /// is written, and it collects the image paths that SaveImage stores while that key is
        /// current. Counting these keys gives the number of the next drawing.
        /// </summary>
        private Dictionary<string, List<string>> _relations;
        /// <summary>
        /// Maps an image's hash code to the relative path of its stored copy. The map is shared by
        /// all sheets, so image numbering continues across the book and a repeated image is stored
        /// only once.
        /// </summary>
        private Dictionary<int, string> _media;
        /// <summary>
        /// Set by Save(C1ZipFile). SaveImage adds entries to it and GetRelationType scans its
        /// entries, so neither works before Save has stored it.
        /// </summary>
        private C1ZipFile _zip;
        private BelbeNix _book;
        /// <summary>
        /// Name of the part being written: 'xl' between sheets, 'sheetN' while a worksheet and its
        /// relations are produced, and 'drawingN' or 'vmlDrawingN' while a drawing is produced.
        /// Save restores the outer value after each nested part.
        /// </summary>
        private string _domain;
        #endregion

        #region ctor
        /// <summary>
        /// Creates empty caches and the xl relation list. Prepares is only sized to the sheet count
        /// here. Its entries must be added before saving, because SaveSheet reads one entry per
        /// sheet by index.
        /// </summary>
        public OpenXmlWriter(BelbeNix book)
        {
            _media = new Dictionary<int, string>();
            _relations = new Dictionary<string, List<string>>();
            _extensions = new Dictionary<string, string>();
            // The relationship and plain XML extensions are needed by every package, so they are
            // registered before any part is written.
            _extensions.Add("rels", "application/vnd.openxmlformats-package.relationships+xml");
            _extensions.Add("xml", "application/xml");
            _book = book;
            _domain = "xl";
            _relations.Add(_domain, new List<string>());
            Prepares = new List<Prepare>(book.Sheets.Count);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Saves the book as OpenXml(*.xlsx) file with the specified <paramref name="fileName"/>.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        public void Save(string fileName)
        {
            // FileMode.Create replaces an existing file. The zip and the file stream are both
            // disposed once Save(zip) returns.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (C1ZipFile zip = new C1ZipFile(fs, true))
                {
                    Save(zip);
                }
            }
        }

        /// <summary>
        /// Saves the book as OpenXml(*.xlsx) file into the specified <paramref name="stream"/>.
        /// </summary>
        /// <param name="stream">The stream in which is stored the book.</param>
        public void Save(Stream stream)
        {
            C1ZipFile zip = new C1ZipFile(stream, true);
            Save(zip);
        }

        /// <summary>
        /// Saves the book as OpenXml(*.xlsx) file into the specified <paramref name="zip"/>.
        /// </summary>
        /// <param name="zip">The zip archieve in which is stored the book.</param>
        public void Save(C1ZipFile zip)
        {
            // check book
            if (_book.Sheets.Count == 0)
            {
                // An empty book is reported through BelbeNix.Throw before any part is added to the
                // zip.
                BelbeNix.Throw(Strings.CannotSaveEmptyBook, true);
            }

            // follow: no refCell support
            bool sstCorrect = false;
			// sstCorrect becomes true only after the shared strings part is written. refCell stays
			// false, so SaveBookRelationships leaves out the calcChain relationship.
			bool refCell = false;

            // store
            _zip = zip;

            // rels
            using (MemoryStream ms = new MemoryStream())
            {
                // Every XML part follows the same steps: write into a fresh stream, flush so the
                // buffered XML reaches the stream, then AddEntry rewinds past the byte order mark
                // and copies the stream into the zip. Adding the entry before the flush would
                // store an incomplete part.
                using (XmlWriter writer = XmlWriter.Create(ms))
                {
                    // The package-level relationships point to the two property parts and the
                    // workbook, which are written right after it.
                    SaveRelationships(writer);
                    writer.Flush();
                    OpenXmlWriter.AddEntry(zip, ms, "_rels/.rels");
                }
            }

            // appProperties
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms))
                {
                    SaveAppProperties(writer);
                    writer.Flush();
                    OpenXmlWriter.AddEntry(zip, ms, "docProps/app.xml");
                }
            }

            // coreProperties
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms))
                {
                    SaveCoreProperties(writer);
                    writer.Flush();
                    OpenXmlWriter.AddEntry(zip, ms, "docProps/core.xml");
                }
            }

            // workbook
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms))
                {
                    // The workbook part lists sheets by 1-based rId. Those ids must match what
                    // SaveBookRelationships writes at the end.
                    SaveBook(writer);
                    writer.Flush();
                    OpenXmlWriter.AddEntry(zip, ms, "xl/workbook.xml");
                }
            }

            // theme
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms))
                {
                    SaveTheme(writer);
                    writer.Flush();
                    OpenXmlWriter.AddEntry(zip, ms, "xl/theme/theme1.xml");
                }
            }

			// using temporary storage to use less memory
            using (Storage storage = new Storage(_book))
            {
                // sheets
                for (int i = 0; i < _book.Sheets.Count; i++)
                {
                    // backupDomain holds 'xl' here, because _domain is restored at the end of
                    // every iteration. The sheet path is recorded in that list, which is where
                    // SaveContextType later finds it.
                    string backupDomain = _domain;
                    // Sheets are named by position, so the first sheet becomes sheet1. This
                    // matches the sheetN and rIdN numbering in SaveBook and SaveBookRelationships.
                    _domain = "sheet" + (i + 1).ToString();
                    XLSheet sheet = _book.Sheets[i];
                    HLinkPositionCollection hlinks = null; // for hyperlinks
                    using (Stream ms = storage.CreateStream())
                    {
                        using (XmlWriter writer = XmlWriter.Create(ms))
                        {
                            // SaveSheet returns the sheet's external hyperlink groups with their
                            // ids already set. Drawing and VML references are appended to the same
                            // collection below, so one relationships part covers them all.
                            hlinks = SaveSheet(writer, sheet);
                            writer.Flush();
                            // The path is recorded relative to the xl folder. SaveContextType
                            // prefixes '/xl/' to it when it writes the Override.
                            _relations[backupDomain].Add("worksheets/" + _domain + ".xml");
                            OpenXmlWriter.AddEntry(zip, ms, "xl/worksheets/" + _domain + ".xml");
                        }
                    }

                    // canvas
                    if (sheet.Shapes.Count > 0)
                    {
                        // Drawings are numbered across the whole book by counting existing drawing
                        // keys. If sheet1 and sheet3 have shapes, they get drawing1 and drawing2.
                        // vmlDrawing keys never match, because the case-sensitive prefix test
                        // needs a lowercase 'drawing' at the start.
                        string domainSheet = _domain;
                        int count = 0;
                        foreach (string key in _relations.Keys)
                        {
                            if (key.StartsWith("drawing"))
                            {
                                count++;
                            }
                        }
                        _domain = "drawing" + (count + 1).ToString();
                        _relations.Add(_domain, new List<string>());
                        // The target is relative to the worksheets folder. GetRelationType later
                        // strips the '../', finds the drawing entry in the zip and derives the
                        // type 'drawing'.
                        HLinkPosition posit = new HLinkPosition(string.Format("../drawings/{0}.xml", _domain));
                        // first = true picks the smallest positive id that no hyperlink group
                        // holds. That is the rId SaveSheet wrote into the drawing element. With
                        // two external hyperlink groups at rId1 and rId2, the drawing gets rId3.
                        posit.SetId(hlinks, -1, true);
                        hlinks.Add(posit);
                        HLinkPositionCollection pictureHLinks = null;
                        using (Stream ms = storage.CreateStream())
                        {
                            using (XmlWriter writer = XmlWriter.Create(ms))
                            {
                                // SaveCanvas runs while _domain is drawingN, so SaveImage records
                                // image paths under that key. The returned list holds link and
                                // image targets in the order their rIds were assigned.
                                pictureHLinks = SaveCanvas(writer, sheet);
                                writer.Flush();
                                _relations[backupDomain].Add("drawings/" + _domain + ".xml");
                                OpenXmlWriter.AddEntry(zip, ms, "xl/drawings/" + _domain + ".xml");
                            }
                        }

                        // pictureHLinks
                        if (pictureHLinks != null && pictureHLinks.Count > 0)
                        {
                            // A drawing relationships part is written only when some picture
                            // produced a link or image relation.
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (XmlWriter writer = XmlWriter.Create(ms))
                                {
                                    SaveCanvasRelationships(writer, pictureHLinks);
                                    writer.Flush();
                                    OpenXmlWriter.AddEntry(zip, ms, "xl/drawings/_rels/" + _domain + ".xml.rels");
                                }
                            }
                        }
                        // Restoring sheetN here keeps the name of the sheet's relationships part
                        // correct further down.
                        _domain = domainSheet;
                    }

                    // vml
                    if (sheet.HasDrawingEx)
                    {
                        // VML header and footer drawings use the same numbering scheme under
                        // vmlDrawing keys. They are written before the sheet's relationships part,
                        // which points to them.
                        string domainSheet = _domain;
                        int count = 0;
                        foreach (string key in _relations.Keys)
                        {
                            if (key.StartsWith("vmlDrawing"))
                            {
                                count++;
                            }
                        }
                        _domain = "vmlDrawing" + (count + 1).ToString();
                        _relations.Add(_domain, new List<string>());
                        HLinkPosition posit = new HLinkPosition(string.Format("../drawings/{0}.vml", _domain));
                        // Without first, the id is one above the largest id in the collection. The
                        // drawing, when present, has just been appended, so this matches
                        // SaveSheet, which numbers legacyDrawingHF after the drawing. Hyperlinks
                        // at rId1 and rId2 plus a drawing at rId3 give the VML rId4; without
                        // shapes it would be rId3.
                        posit.SetId(hlinks, -1);
                        hlinks.Add(posit);
                        HLinkPositionCollection pictureHLinksVml = null;
                        // The vml extension is registered once, for the first sheet that needs it.
                        if (!_extensions.ContainsKey("vml"))
                        {
                            _extensions.Add("vml", "application/vnd.openxmlformats-officedocument.vmlDrawing");
                        }
                        // This part is not added to any _relations list. Its content type comes
                        // only from the vml Default entry.
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (XmlWriter writer = XmlWriter.Create(ms))
                            {
                                // notes is false, so SaveCanvasVml writes picture frames for the
                                // header and footer pictures of the print settings.
                                pictureHLinksVml = SaveCanvasVml(writer, sheet, false);
                                writer.Flush();
                                OpenXmlWriter.AddEntry(zip, ms, "xl/drawings/" + _domain + ".vml");
                            }
                        }

                        // The VML relationships part lists the header and footer images by the ids
                        // SaveCanvasVml assigned, rId1 upward.
                        if (pictureHLinksVml != null && pictureHLinksVml.Count > 0)
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (XmlWriter writer = XmlWriter.Create(ms))
                                {
                                    SaveCanvasRelationships(writer, pictureHLinksVml);
                                    writer.Flush();
                                    OpenXmlWriter.AddEntry(zip, ms, "xl/drawings/_rels/" + _domain + ".vml.rels");
                                }
                            }
                        }
                        _domain = domainSheet;
                    }

                    // relations
                    if (hlinks != null && hlinks.Count > 0)
                    {
                        // The part is written only when there is something to point at. Its name
                        // uses the sheetN domain, which is still current here.
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (XmlWriter writer = XmlWriter.Create(ms))
                            {
                                SaveSheetRelationships(writer, hlinks);
                                writer.Flush();
                                OpenXmlWriter.AddEntry(zip, ms, "xl/worksheets/_rels/" + _domain + ".xml.rels");
                            }
                        }
                    }
                    // Restoring 'xl' makes the next sheet's backupDomain and the later
                    // sharedStrings entry go to the workbook's list.
                    _domain = backupDomain;
                }

                // styles
                using (Stream ms = storage.CreateStream())
                {
                    // The styles part is built only from the book's style tables, so it does not
                    // depend on anything the sheet pass collected.
                    using (XmlWriter writer = XmlWriter.Create(ms))
                    {
                        SaveStyles(writer);
                        writer.Flush();
                        OpenXmlWriter.AddEntry(zip, ms, "xl/styles.xml");
                    }
                }

                // sharedStrings
                if (_book._sst.Count > 0)
                {
                    // The shared strings part is written only when the table has entries.
                    // SaveCellValue has already written indexes into it while the sheets were
                    // saved. _domain is 'xl' again here, so the path goes to the workbook's list.
                    using (Stream ms = storage.CreateStream())
                    {
                        using (XmlWriter writer = XmlWriter.Create(ms))
                        {
                            SaveSharedStringTable(writer);
                            writer.Flush();
                            _relations[_domain].Add("sharedStrings.xml");
                            OpenXmlWriter.AddEntry(zip, ms, "xl/sharedStrings.xml");
                        }
                    }
                    // sstCorrect lets SaveBookRelationships add a sharedStrings relationship only
                    // for a part that exists.
                    sstCorrect = true;
                }
            }

            // vbaProject
            if (_book.FileFormat == FileFormat.OpenXmlMacro && _book.vbaCodeData != null && _book.vbaCodeData.Length > 0)
            {
                // The VBA project bytes are stored unchanged, so the entry starts at position 0
                // instead of skipping a byte order mark. Its relationship and content-type
                // Override are written only when vbaCodeGuid is also set.
                using (MemoryStream ms = new MemoryStream(_book.vbaCodeData))
                {
                    OpenXmlWriter.AddEntry(zip, ms, "xl/vbaProject.bin", 0);
                }
                if (!_extensions.ContainsKey("bin"))
                {
                    _extensions.Add("bin", "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings");
                }
            }

            // relationsBook
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms))
                {
                    // Written after the sheets, because it needs sstCorrect.
                    SaveBookRelationships(writer, refCell, sstCorrect);
                    writer.Flush();
                    OpenXmlWriter.AddEntry(zip, ms, "xl/_rels/workbook.xml.rels");
                }
            }

            // contextType
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms))
                {
                    // Written last: the Default entries depend on every extension registered
                    // during the pass, and GetRelationType resolves each recorded path against
                    // entries that must already be in the zip.
                    SaveContextType(writer);
                    writer.Flush();
                    OpenXmlWriter.AddEntry(zip, ms, "[Content_Types].xml");
                }
            }
        }

        /// <summary>
        /// Sets the stream position, then hands the stream to the zip. The default of 3 skips the
        /// UTF-8 byte order mark that XmlWriter.Create writes under its default settings. Binary
        /// data such as images and the VBA project passes 0.
        /// </summary>
        private static void AddEntry(C1ZipFile zip, Stream zs, string entryName, int position = 3)
        {
            zs.Position = position;
            zip.Entries.Add(zs, entryName);
        }
		#endregion

		#region properties
		/// <summary>
		/// Per-sheet extents, page breaks and row spans, read by SaveSheet at the sheet's index.
		/// The list must hold one entry per sheet, in sheet order, before Save runs.
		/// </summary>
		internal List<Prepare> Prepares { get; private set; }
        #endregion

        #region private members
        /// <summary>
        /// Two styles share a font slot when both have no font, or when their foreground colors
        /// give the same integer and their fonts are equal. A style without a font never matches
        /// one that has a font, even with equal colors, so SaveStyles gives font-less styles an
        /// entry of their own.
        /// </summary>
        private static bool FontEquals(XLStyle s1, XLStyle s2)
        {
            // equal both null
            if (s1.Font == null && s2.Font == null)
            {
                return true;
            }

            // comparing fonts
            if (XLStyle.GetColorInt(s1.ForeColor) != XLStyle.GetColorInt(s2.ForeColor))
            {
                return false;
            }
            else if (s1.Font != null && s2.Font != null && s1._font.Equals(s2._font))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fills match on pattern, pattern color and back color. These are the only three values
        /// the fills section writes.
        /// </summary>
        private static bool FillEquals(XLStyle s1, XLStyle s2)
        {
            // comparing fills
            if ((s1.BackPattern == s2.BackPattern)
                && (s1.PatternColor == s2.PatternColor)
                && (s1.BackColor == s2.BackColor))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Borders match when all four sides agree in line style and color, and the diagonal flags,
        /// style and color also agree.
        /// </summary>
        private static bool BorderEquals(XLStyle s1, XLStyle s2)
        {
            // comparing borders
            if ((s1.BorderLeft == s2.BorderLeft && s1.BorderColorLeft == s2.BorderColorLeft)
                && (s1.BorderRight == s2.BorderRight && s1.BorderColorRight == s2.BorderColorRight)
                && (s1.BorderTop == s2.BorderTop && s1.BorderColorTop == s2.BorderColorTop)
                && (s1.BorderBottom == s2.BorderBottom && s1.BorderColorBottom == s2.BorderColorBottom)
                && (s1.Diagonal == s2.Diagonal)
                && (s1.DiagonalStyle == s2.DiagonalStyle && s1.DiagonalColor == s2.DiagonalColor))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps underline styles to the schema's underline names. Any value not listed falls back
        /// to 'none'.
        /// </summary>
        internal static string GetUnderlineText(XLUnderlineStyle type)
        {
            switch (type)
            {
                case XLUnderlineStyle.None:
                    return "none";

                case XLUnderlineStyle.Double:
                    return "double";

                case XLUnderlineStyle.DoubleAccounting:
                    return "doubleAccounting";

                case XLUnderlineStyle.Single:
                    return "single";

                case XLUnderlineStyle.SingleAccounting:
                    return "singleAccounting";

                default:
                    return "none";
            }
        }

        /// <summary>
        /// Selection maps to centerContinuous. Undefined, like any value not listed, maps to
        /// 'none'. WriteStyle never requests the text for Undefined or General, because it leaves
        /// those alignments out.
        /// </summary>
        internal static string GetAlignmentText(XLAlignHorzEnum alignment)
        {
            switch (alignment)
            {
                case XLAlignHorzEnum.Undefined:
                    return "none";

                case XLAlignHorzEnum.Left:
                    return "left";

                case XLAlignHorzEnum.Right:
                    return "right";

                case XLAlignHorzEnum.Center:
                    return "center";

                case XLAlignHorzEnum.Justify:
                    return "justify";

                case XLAlignHorzEnum.Fill:
                    return "fill";

                case XLAlignHorzEnum.General:
                    return "general";

                case XLAlignHorzEnum.Selection:
                    return "centerContinuous";

                case XLAlignHorzEnum.Distributed:
                    return "distributed";

                default:
                    return "none";
            }
        }

        /// <summary>
        /// Only five vertical values are mapped. WriteStyle skips Undefined and Bottom before
        /// calling this.
        /// </summary>
        internal static string GetAlignmentText(XLAlignVertEnum alignment)
        {
            switch (alignment)
            {
                case XLAlignVertEnum.Undefined:
                    return "none";

                case XLAlignVertEnum.Top:
                    return "top";

                case XLAlignVertEnum.Bottom:
                    return "bottom";

                case XLAlignVertEnum.Center:
                    return "center";

                case XLAlignVertEnum.Justify:
                    return "justify";

                default:
                    return "none";
            }
        }

        /// <summary>
        /// Maps fill patterns to the schema's patternType names. For example Gray50 becomes
        /// mediumGray and Gray12 becomes gray125, which SaveStyles uses for its second fixed fill.
        /// </summary>
        internal static string GetPatternText(XLPatternEnum pattern)
        {
            switch (pattern)
            {
                case XLPatternEnum.None:
                    return "none";

                case XLPatternEnum.Solid:
                    return "solid";

                case XLPatternEnum.Gray50:
                    return "mediumGray";

                case XLPatternEnum.Gray75:
                    return "darkGray";

                case XLPatternEnum.Gray25:
                    return "lightGray";

                case XLPatternEnum.HorizontalStripe:
                    return "darkHorizontal";

                case XLPatternEnum.VerticalStripe:
                    return "darkVertical";

                case XLPatternEnum.ReverseDiagonalStripe:
                    return "darkDown";

                case XLPatternEnum.DiagonalStripe:
                    return "darkUp";

                case XLPatternEnum.DiagonalCrosshatch:
                    return "darkGrid";

                case XLPatternEnum.ThickDiagonalCrosshatch:
                    return "darkTrellis";

                case XLPatternEnum.ThinHorizontalStripe:
                    return "lightHorizontal";

                case XLPatternEnum.ThinVerticalStripe:
                    return "lightVertical";

                case XLPatternEnum.ThinReverseDiagonalStripe:
                    return "lightDown";

                case XLPatternEnum.ThinDiagonalStripe:
                    return "lightUp";

                case XLPatternEnum.ThinHorizontalCrosshatch:
                    return "lightGrid";

                case XLPatternEnum.ThinDiagonalCrosshatch:
                    return "lightTrellis";

                case XLPatternEnum.Gray06:
                    return "gray0625";

                case XLPatternEnum.Gray12:
                    return "gray125";

                default:
                    return "none";
            }
        }

        /// <summary>
        /// Thin dash variants map to the plain names, e.g. ThinDashDotted to dashDot, while medium
        /// ones keep the medium prefix. Styles not listed become 'none'.
        /// </summary>
        internal static string GetLineText(XLLineStyleEnum lineStyle)
        {
            switch (lineStyle)
            {
                case XLLineStyleEnum.None:
                    return "none";

                case XLLineStyleEnum.Thin:
                    return "thin";

                case XLLineStyleEnum.Medium:
                    return "medium";

                case XLLineStyleEnum.Dashed:
                    return "dashed";

                case XLLineStyleEnum.Dotted:
                    return "dotted";

                case XLLineStyleEnum.Thick:
                    return "thick";

                case XLLineStyleEnum.Double:
                    return "double";

                case XLLineStyleEnum.Hair:
                    return "hair";

                case XLLineStyleEnum.MediumDashed:
                    return "mediumDashed";

                case XLLineStyleEnum.ThinDashDotted:
                    return "dashDot";

                case XLLineStyleEnum.MediumDashDotted:
                    return "mediumDashDot";

                case XLLineStyleEnum.ThinDashDotDotted:
                    return "dashDotDot";

                case XLLineStyleEnum.MediumDashDotDotted:
                    return "mediumDashDotDot";

                case XLLineStyleEnum.SlantedMediumDashDotted:
                    return "slantDashDot";

                default:
                    return "none";
            }
        }

        /// <summary>
        /// Returns the DrawingML compound line type for an outline. Values not listed give an empty
        /// string.
        /// </summary>
        private static string GetShapeLineText(XLShapeLineStyleEnum lineStyle)
        {
            switch (lineStyle)
            {
                case XLShapeLineStyleEnum.Simple:
                    return "sng";

                case XLShapeLineStyleEnum.Double:
                    return "dbl";

                case XLShapeLineStyleEnum.ThickThin:
                    return "thickThin";

                case XLShapeLineStyleEnum.ThinThick:
                    return "thinThick";

                case XLShapeLineStyleEnum.Triple:
                    return "tri";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Dash, Dot and their combinations map to the system dash presets, while SquareDot and
        /// ShortDash map to the plain dot and dash presets. Values not listed give an empty string.
        /// </summary>
        private static string GetShapeDashedLineText(XLShapeDashedLineStyleEnum lineStyle)
        {
            switch (lineStyle)
            {
                case XLShapeDashedLineStyleEnum.Solid:
                    return "solid";

                case XLShapeDashedLineStyleEnum.Dash:
                    return "sysDash";

                case XLShapeDashedLineStyleEnum.Dot:
                    return "sysDot";

                case XLShapeDashedLineStyleEnum.DashDot:
                    return "sysDashDot";

                case XLShapeDashedLineStyleEnum.DashDotDot:
                    return "sysDashDotDot";

                case XLShapeDashedLineStyleEnum.SquareDot:
                    return "dot";

                case XLShapeDashedLineStyleEnum.ShortDash:
                    return "dash";

                case XLShapeDashedLineStyleEnum.LongDash:
                    return "lgDash";

                case XLShapeDashedLineStyleEnum.ShortDashDot:
                    return "dashDot";

                case XLShapeDashedLineStyleEnum.LongDashDot:
                    return "lgDashDot";

                case XLShapeDashedLineStyleEnum.LongDashDotDot:
                    return "lgDashDotDot";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Lowercases only the first character, so 'Worksheet' becomes 'worksheet' and the rest is
        /// kept.
        /// </summary>
        private static string ToFirstLower(string text)
        {
            return text.Substring(0, 1).ToLower() + text.Substring(1);
        }

        /// <summary>
        /// Encodes spaces as %20 in relationship targets, so 'My File.xlsx' becomes
        /// 'My%20File.xlsx'. A target starting with '#' is left as it is. The first character is
        /// read unconditionally, so the path must not be empty.
        /// </summary>
        private string ConvertPath(string path)
        {
            StringBuilder sb = new StringBuilder(path);
            if (sb[0] != '#')
            {
                sb.Replace(" ", "%20");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Derives a relationship type from a target path. A target naming a part already in the
        /// zip yields the letters of its last path segment, up to the first digit or dot. A target
        /// that matches no entry, such as a web address, is treated as an external 'hyperlink'. The
        /// lookup scans the zip, so the target part must be added before this is called.
        /// </summary>
        private string GetRelationType(string relation)
        {
            string r = relation;
            // Leading '../' or '..\' segments are removed only for the lookup.
            // '../media/image1.png' is searched as 'media/image1.png' and matches the entry
            // 'xl/media/image1.png'.
            if (relation.StartsWith("../") || relation.StartsWith(@"..\"))
            {
                r = r.Replace('\\', '/');
                while (r.StartsWith("../"))
                {
                    r = r.Substring(3);
                }
            }

            bool p = false;
            foreach (C1ZipEntry entry in _zip.Entries)
            {
                if (entry.FileName.EndsWith(r))
                {
                    p = true;
                    break;
                }
            }

            if (p)
            {
                StringBuilder sb = new StringBuilder();
                // The original text is scanned. Any slash, or a dot while the buffer is empty,
                // clears the buffer; letters accumulate; a digit, or a dot after letters, ends the
                // scan. So '../media/image1.png' gives 'image', 'worksheets/sheet1.xml' gives
                // 'sheet', and 'sharedStrings.xml' gives 'sharedStrings'.
                foreach (char c in relation)
                {
                    if (char.IsDigit(c) || c == '.' && sb.Length > 0)
                    {
                        break;
                    }
                    else if (c == '.' || c == '/' || c == '\\')
                    {
                        sb.Remove(0, sb.Length);
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                return sb.ToString();
            }
            return "hyperlink";
        }

        /// <summary>
        /// Formats the time in UTC with the sortable 'u' pattern and replaces its space with 'T',
        /// giving the form yyyy-MM-ddTHH:mm:ssZ that the W3CDTF-typed core properties use.
        /// </summary>
        private static string GetUniversalTime(DateTime dt)
        {
            StringBuilder sb = new StringBuilder(dt.ToUniversalTime().ToString("u"));
            sb.Replace(' ', 'T');
            return sb.ToString();
        }

        /// <summary>
        /// Converts a zero-based row and column to an A1 reference with bijective base-26 letters.
        /// Each pass turns c % 26 into a letter, divides by 26 and subtracts one before the next
        /// letter. Column 27 gives 'B', then c becomes 1 and then 0, which gives 'A', so (4, 27) is
        /// 'AB5'. Column 25 is 'Z' and column 26 is 'AA'.
        /// </summary>
        private static string ToA1Format(int row, int col)
        {
            StringBuilder sb = new StringBuilder();
            int c = col;
            while (true)
            {
                char ch = ((char)(c % 26 + 65));
                sb.Insert(0, new string(ch, 1));
                c = c / 26;
                if (c == 0)
                {
                    break;
                }
                c--;
            }
            sb.Append(row + 1);
            return sb.ToString();
        }

        /// <summary>
        /// A link is internal when the text before its last '!' names a sheet of the book; links
        /// without '!' never are. The prefix length adds up the pieces before the last one plus the
        /// '!' separators between them, so 'a!b!C1' keeps 'a!b'. A quoted name is unquoted by
        /// collapsing doubled quotes and trimming the outer ones, so 'Q''s data'!A1 checks for the
        /// sheet Q's data.
        /// </summary>
        private static bool IsInternalLink(string hlink, BelbeNix book)
        {
            string[] hls = hlink.Split('!');
            if (hls.Length >= 2)
            {
                int len = 0;
                for (int i = 0; i < hls.Length - 1; i++)
                {
                    len += hls[i].Length + (i > 0 ? 1 : 0);
                }

                string s = hlink.Substring(0, len);
                if (s.StartsWith("'") && s.EndsWith("'"))
                {
                    s = s.Replace("''", "'");
                    s = s.Trim('\'');
                }
                if (book.Sheets.Contains(s))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ids count down from the array length, so app.xml gets rId3, core.xml rId2 and
        /// workbook.xml rId1.
        /// </summary>
        private void SaveRelationships(XmlWriter writer)
        {
            // Every part starts with a standalone declaration and a raw line break. The root's
            // default namespace is then repeated as an explicit xmlns attribute.
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement(string.Empty, "Relationships", _nsRelationships);
            writer.WriteAttributeString("xmlns", _nsRelationships);
            string[,] relations = new string[,] {
				{ "docProps/app.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties" },
				{ "docProps/core.xml", "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties" },
				{ "xl/workbook.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument" }
			};
            for (int count = relations.GetLength(0), i = 0; i < count; i++)
            {
                writer.WriteStartElement("Relationship");
                writer.WriteAttributeString("Id", "rId" + (count - i).ToString());
                writer.WriteAttributeString("Type", relations[i, 1]);
                writer.WriteAttributeString("Target", relations[i, 0]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes the extended properties: fixed application and company strings, a heading pair
        /// that counts the worksheets, the sheet names as titles, and an AppVersion derived from
        /// the executing assembly's version.
        /// </summary>
        private void SaveAppProperties(XmlWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement(string.Empty, "Properties", _nsExProperties);
            writer.WriteAttributeString("xmlns", _nsExProperties);
            writer.WriteAttributeString("xmlns", "vt", null, _nsPropsVTypes);
            writer.WriteStartElement("Application");
            writer.WriteString("VelteNor Excel");
            writer.WriteEndElement();
            writer.WriteStartElement("DocSecurity");
            writer.WriteString("0");
            writer.WriteEndElement();
            writer.WriteStartElement("ScaleCrop");
            writer.WriteString("false");
            writer.WriteEndElement();
            // The heading pair vector has two variants, the label and the sheet count.
            // TitlesOfParts then lists exactly that many names in sheet order, so the two counts
            // agree.
            writer.WriteStartElement("HeadingPairs");
            writer.WriteStartElement("vector", _nsPropsVTypes);
            writer.WriteAttributeString("size", "2");
            writer.WriteAttributeString("baseType", "variant");
            writer.WriteStartElement("variant", _nsPropsVTypes);
            writer.WriteStartElement("lpstr", _nsPropsVTypes);
            writer.WriteString("Worksheets");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("variant", _nsPropsVTypes);
            writer.WriteStartElement("i4", _nsPropsVTypes);
            writer.WriteString(_book.Sheets.Count.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("TitlesOfParts");
            writer.WriteStartElement("vector", _nsPropsVTypes);
            writer.WriteAttributeString("size", _book.Sheets.Count.ToString());
            writer.WriteAttributeString("baseType", "lpstr");
            foreach (XLSheet sheet in _book.Sheets)
            {
                writer.WriteStartElement("lpstr", _nsPropsVTypes);
                writer.WriteString(sheet.Name);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("Company");
            writer.WriteString("VelteNor");
            writer.WriteEndElement();
            writer.WriteStartElement("LinksUpToDate");
            writer.WriteString("false");
            writer.WriteEndElement();
            writer.WriteStartElement("SharedDoc");
            writer.WriteString("false");
            writer.WriteEndElement();
            writer.WriteStartElement("HyperlinksChanged");
            writer.WriteString("false");
            writer.WriteEndElement();
            writer.WriteStartElement("AppVersion");
            string[] av = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split(new char[] { ',' }); // 10.0.20050.140
            string s = "2.0000";
            if (av.Length > 1)
            {
                av = av[1].Trim().Split('=');
                if (av.Length > 1)
                {
                    av = av[1].Trim().Split('.');
                    if (av.Length > 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(av[0]).Append('.');
                        for (int i = 1; i < av.Length; i++)
                        {
                            sb.Append(av[i]);
                        }
                        try
                        {
                            s = Convert.ToDecimal(sb.ToString(), CultureInfo.InvariantCulture).ToString("0.0000", CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            writer.WriteString(s);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes the core properties. The book's Author is used as creator and last modifier, or a
        /// fixed fallback name when Author is empty.
        /// </summary>
        private void SaveCoreProperties(XmlWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("cp", "coreProperties", _nsCoreProps);
            writer.WriteAttributeString("xmlns", "cp", null, _nsCoreProps);
            writer.WriteAttributeString("xmlns", "dc", null, _nsDc);
            writer.WriteAttributeString("xmlns", "dcterms", null, _nsDcTerms);
            writer.WriteAttributeString("xmlns", "dcmitype", null, _nsDcMiType);
            writer.WriteAttributeString("xmlns", "xsi", null, _nsXsi);
            writer.WriteStartElement("creator", _nsDc);
            writer.WriteString(string.IsNullOrEmpty(_book.Author) ? "ZenraFen" : _book.Author);
            writer.WriteEndElement();
            writer.WriteStartElement("lastModifiedBy", _nsCoreProps);
            writer.WriteString(string.IsNullOrEmpty(_book.Author) ? "ZenraFen" : _book.Author);
            writer.WriteEndElement();
            // A single timestamp is taken, so the created and modified values are identical.
            DateTime dt = DateTime.Now;
            writer.WriteStartElement("created", _nsDcTerms);
            writer.WriteAttributeString("xsi", "type", _nsXsi, "dcterms:W3CDTF");
            writer.WriteString(GetUniversalTime(dt));
            writer.WriteEndElement();
            writer.WriteStartElement("modified", _nsDcTerms);
            writer.WriteAttributeString("xsi", "type", _nsXsi, "dcterms:W3CDTF");
            writer.WriteString(GetUniversalTime(dt));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Stores an image once per book and returns its path relative to the drawings folder. A
        /// new image is numbered after those already stored, its extension is registered with
        /// content type 'image/ext', and its path is recorded under the current domain so the
        /// drawing's relations include it. The bytes come from ImageToBuffer in the requested
        /// format.
        /// </summary>
        private string SaveImage(Image img, ImageFormat imgFormat)
        {
            if (_media.ContainsKey(img.GetHashCode()))
            {
                return _media[img.GetHashCode()];
            }

            string ext = GetImageExt(img);
            if (!_extensions.ContainsKey(ext))
            {
                _extensions.Add(ext, "image/" + ext);
            }

            // The number uses _media.Count before the new entry is added, so the first image
            // stored is image1.
            string file = string.Format("media/image{0}.{1}", 1 + _media.Count, ext);
            _relations[_domain].Add("../" + file);
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] v = ImageToBuffer(img, imgFormat);
                ms.Write(v, 0, v.Length);
                // Image bytes have no byte order mark, so the entry starts at position 0.
                OpenXmlWriter.AddEntry(_zip, ms, "xl/" + file, 0);
            }
            _media.Add(img.GetHashCode(), "../" + file);

            return "../" + file;
        }

        /// <summary>
        /// Writes [Content_Types].xml. It holds one Default per collected extension, an Override
        /// for the workbook whose type depends on the file format, one Override per part in the xl
        /// list, and fixed Overrides for the theme, styles, VBA project and the two property parts.
        /// </summary>
        private void SaveContextType(XmlWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement(string.Empty, "Types", _nsContextType);
            writer.WriteAttributeString("xmlns", _nsContextType);
            foreach (string key in _extensions.Keys)
            {
                writer.WriteStartElement("Default");
                writer.WriteAttributeString("Extension", key);
                writer.WriteAttributeString("ContentType", _extensions[key]);
                writer.WriteEndElement();
            }
            // Template files use the 'template' main type and all others 'sheet'. Macro-enabled
            // files use the macro-enabled form of that type.
            string type = _book.FileFormat == FileFormat.OpenXmlTemplate ? "template" : "sheet";
            writer.WriteStartElement("Override");
            writer.WriteAttributeString("PartName", "/xl/workbook.xml");
            if (_book.FileFormat == FileFormat.OpenXmlMacro)
            {
                writer.WriteAttributeString("ContentType", "application/vnd.ms-excel." + type + ".macroEnabled.main+xml");
            }
            else
            {
                writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml." + type + ".main+xml");
            }
            writer.WriteEndElement();
            // Each recorded path is classified by GetRelationType. Links and images are covered by
            // Default entries and skipped, 'sheet' is renamed 'worksheet', and a drawing takes the
            // officedocument drawing type rather than a spreadsheetml one. For
            // 'worksheets/sheet1.xml' the PartName is '/xl/worksheets/sheet1.xml'.
            foreach (string k in _relations[_domain])
            {
                string t = GetRelationType(k);
                if (!t.StartsWith("hyperlink") && !t.Equals("image"))
                {
                    if (t.Equals("sheet"))
                    {
                        t = "worksheet";
                    }
                    writer.WriteStartElement("Override");
                    writer.WriteAttributeString("PartName", "/" + _domain + "/" + k);
                    if (t.Equals("drawing"))
                    {
                        writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument." + t + "+xml");
                    }
                    else
                    {
                        writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml." + t + "+xml");
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteStartElement("Override");
            writer.WriteAttributeString("PartName", "/xl/theme/theme1.xml");
            writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.theme+xml");
            writer.WriteEndElement();
            writer.WriteStartElement("Override");
            writer.WriteAttributeString("PartName", "/xl/styles.xml");
            writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml");
            writer.WriteEndElement();
            // The VBA project Override uses the same condition as its relationship in
            // SaveBookRelationships, so the two always appear together.
            if (_book.FileFormat == FileFormat.OpenXmlMacro && _book.vbaCodeGuid != Guid.Empty)
            {
                writer.WriteStartElement("Override");
                writer.WriteAttributeString("PartName", "/xl/vbaProject.bin");
                writer.WriteAttributeString("ContentType", "application/vnd.ms-office.vbaProject");
                writer.WriteEndElement();
            }
            writer.WriteStartElement("Override");
            writer.WriteAttributeString("PartName", "/docProps/core.xml");
            writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-package.core-properties+xml");
            writer.WriteEndElement();
            writer.WriteStartElement("Override");
            writer.WriteAttributeString("PartName", "/docProps/app.xml");
            writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.extended-properties+xml");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes theme1.xml. It contains the color scheme named by the book, with colors from
        /// GetColorSchema; a font scheme with fixed latin faces plus the book's per-script major
        /// and minor faces; and a format scheme built from constant tables. The color array must
        /// hold at least twelve entries, because indexes 0 to 11 are read.
        /// </summary>
        private void SaveTheme(XmlWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("a", "theme", _nsMainDrawing);
            writer.WriteAttributeString("xmlns", "a", null, _nsMainDrawing);
            writer.WriteAttributeString("name", "Office Theme");

            writer.WriteStartElement("themeElements", _nsMainDrawing);
            string scheme = _book.ColorSchemaName;
            Color[] cols = _book.GetColorSchema(scheme);
            writer.WriteStartElement("clrScheme", _nsMainDrawing);
            writer.WriteAttributeString("name", scheme);
            // The scheme slots read the array in this order: dk1 from index 1, lt1 from 0, dk2
            // from 3, lt2 from 2, accent1 to accent6 from 4 to 9, hlink from 10 and folHlink from
            // 11. dk1 and lt1 are written as system colors, with the array value as lastClr.
            writer.WriteStartElement("dk1", _nsMainDrawing);
            writer.WriteStartElement("sysClr", _nsMainDrawing);
            writer.WriteAttributeString("val", "windowText");
            writer.WriteAttributeString("lastClr", XLStyle.GetHexColorShort(cols[1]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("lt1", _nsMainDrawing);
            writer.WriteStartElement("sysClr", _nsMainDrawing);
            writer.WriteAttributeString("val", "window");
            writer.WriteAttributeString("lastClr", XLStyle.GetHexColorShort(cols[0]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("dk2", _nsMainDrawing);
            writer.WriteStartElement("srgbClr", _nsMainDrawing);
            writer.WriteAttributeString("val", XLStyle.GetHexColorShort(cols[3]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("lt2", _nsMainDrawing);
            writer.WriteStartElement("srgbClr", _nsMainDrawing);
            writer.WriteAttributeString("val", XLStyle.GetHexColorShort(cols[2]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            // accent i reads cols[i + 3], so accent1 uses index 4 and accent6 index 9.
            for (int i = 1; i <= 6; i++)
            {
                writer.WriteStartElement("accent" + i.ToString(), _nsMainDrawing);
                writer.WriteStartElement("srgbClr", _nsMainDrawing);
                writer.WriteAttributeString("val", XLStyle.GetHexColorShort(cols[i + 3]));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteStartElement("hlink", _nsMainDrawing);
            writer.WriteStartElement("srgbClr", _nsMainDrawing);
            writer.WriteAttributeString("val", XLStyle.GetHexColorShort(cols[10]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("folHlink", _nsMainDrawing);
            writer.WriteStartElement("srgbClr", _nsMainDrawing);
            writer.WriteAttributeString("val", XLStyle.GetHexColorShort(cols[11]));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("fontScheme", _nsMainDrawing);
            writer.WriteAttributeString("name", "Office");
            writer.WriteStartElement("majorFont", _nsMainDrawing);
            writer.WriteStartElement("latin", _nsMainDrawing);
            writer.WriteAttributeString("typeface", "Calibri Light");
            writer.WriteAttributeString("panose", "020F0302020204030204");
            writer.WriteEndElement();
            writer.WriteStartElement("ea", _nsMainDrawing);
            writer.WriteAttributeString("typeface", string.Empty);
            writer.WriteEndElement();
            writer.WriteStartElement("cs", _nsMainDrawing);
            writer.WriteAttributeString("typeface", string.Empty);
            writer.WriteEndElement();

            // Each script key of MajorFaces adds a font element naming that script's typeface,
            // after the empty ea and cs entries.
            foreach (string key in _book.MajorFaces.Keys)
            {
                writer.WriteStartElement("font", _nsMainDrawing);
                writer.WriteAttributeString("script", key);
                writer.WriteAttributeString("typeface", _book.MajorFaces[key]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("minorFont", _nsMainDrawing);
            writer.WriteStartElement("latin", _nsMainDrawing);
            writer.WriteAttributeString("typeface", "Calibri");
            writer.WriteAttributeString("panose", "020F0502020204030204");
            writer.WriteEndElement();
            writer.WriteStartElement("ea", _nsMainDrawing);
            writer.WriteAttributeString("typeface", string.Empty);
            writer.WriteEndElement();
            writer.WriteStartElement("cs", _nsMainDrawing);
            writer.WriteAttributeString("typeface", string.Empty);
            writer.WriteEndElement();

            foreach (string key in _book.MinorFaces.Keys)
            {
                writer.WriteStartElement("font", _nsMainDrawing);
                writer.WriteAttributeString("script", key);
                writer.WriteAttributeString("typeface", _book.MinorFaces[key]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("fmtScheme", _nsMainDrawing);
            writer.WriteAttributeString("name", "Office");
            // The fill style list has three entries: a solid placeholder fill and two gradients.
            writer.WriteStartElement("fillStyleLst", _nsMainDrawing);
            writer.WriteStartElement("solidFill", _nsMainDrawing);
            writer.WriteStartElement("schemeClr", _nsMainDrawing);
            writer.WriteAttributeString("val", "phClr");
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Each row of a gradient table is one stop: position, tint, shade and saturation
            // modulation. An empty string leaves that child out. The first row here writes pos 0
            // with tint 50000, shade 98000 and satMod 300000, and the last row has no shade.
            string[,] gfills1 = new string[,]
			{
				{ "0", "50000", "98000", "300000" }, 
				{ "25000", "37000", "98000", "300000" }, 
				{ "100000", "5000", "", "350000" }
			};
            this.WriteGradFill(writer, gfills1, true);
            string[,] gfills2 = new string[,]
			{
				{ "0", "", "75000", "160000" }, 
				{ "62000", "", "", "125000" }, 
				{ "100000", "80000", "", "140000" }
			};
            this.WriteGradFill(writer, gfills2, false);
            writer.WriteEndElement();

            // Each line style pairs a width with a dash preset. The loop below takes its bound
            // from gfills2, which also has three rows, so each row of this table is used once.
            string[,] styles = new string[,]
			{
				{ "6350", "solid" },
				{ "25400", "solid" },
				{ "34925", "solid" }
			};
            writer.WriteStartElement("lnStyleLst", _nsMainDrawing);
            for (int i = 0; i < gfills2.GetLength(0); i++)
            {
                writer.WriteStartElement("ln", _nsMainDrawing);
                writer.WriteAttributeString("w", styles[i, 0]);
                writer.WriteAttributeString("cap", "rnd");
                writer.WriteAttributeString("cmpd", "sng");
                writer.WriteAttributeString("algn", "ctr");
                writer.WriteStartElement("solidFill", _nsMainDrawing);
                writer.WriteStartElement("schemeClr", _nsMainDrawing);
                writer.WriteAttributeString("val", "phClr");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("prstDash", _nsMainDrawing);
                writer.WriteAttributeString("val", styles[i, 1]);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Each effect row has thirteen columns: 0 blurRad, 1 stA, 2 endPos, 3 dist, 4 dir, 5
            // sy, 6 alpha of the black color, 7 camera revolution, 8 light rig revolution, 9
            // contourW, 10 prstMaterial, and 11 and 12 the bevel width and height. An empty string
            // leaves that attribute or element out.
            string[,] effects = new string[,]
			{
				{ "63500", "", "", "25400", "5400000", "", "43137", "", "", "", "", "", "" }, 
				{ "50800", "", "", "38100", "5400000", "", "45882", "0", "16500000", "12700", "powder", "", "50800" }, 
				{ "12700", "25000", "28000", "38100", "5400000", "-100000", "", "0", "0", "", "", "139700", "38100" }
			};
            writer.WriteStartElement("effectStyleLst", _nsMainDrawing);
            for (int i = 0; i < effects.GetLength(0); i++)
            {
                writer.WriteStartElement("effectStyle", _nsMainDrawing);
                writer.WriteStartElement("effectLst", _nsMainDrawing);

                // effect
                string sb0 = effects[i, 0];
                string sb1 = effects[i, 1];
                string sb2 = effects[i, 2];
                string sb3 = effects[i, 3];
                string sb4 = effects[i, 4];
                string sb5 = effects[i, 5];
                // A non-empty stA column makes the effect a reflection; otherwise it is an outer
                // shadow. Row 0 gives an outerShdw with blurRad 63500, dist 25400 and dir 5400000
                // over black at alpha 43137. Row 2 gives a reflection with stA 25000, endPos 28000
                // and sy -100000, and no color child.
                writer.WriteStartElement(sb1 != "" ? "reflection" : "outerShdw", _nsMainDrawing);
                if (sb0 != "")
                {
                    writer.WriteAttributeString("blurRad", sb0);
                }
                if (sb1 != "")
                {
                    writer.WriteAttributeString("stA", sb1);
                }
                if (sb2 != "")
                {
                    writer.WriteAttributeString("endPos", sb2);
                }
                if (sb3 != "")
                {
                    writer.WriteAttributeString("dist", sb3);
                }
                if (sb4 != "")
                {
                    writer.WriteAttributeString("dir", sb4);
                }
                if (sb5 != "")
                {
                    writer.WriteAttributeString("sy", sb5);
                }
                string a = effects[i, 6];
                if (a != "")
                {
                    writer.WriteStartElement("srgbClr", _nsMainDrawing);
                    writer.WriteAttributeString("val", "000000");
                    writer.WriteStartElement("alpha", _nsMainDrawing);
                    writer.WriteAttributeString("val", a);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();

                // 3d
                string sb7 = effects[i, 7];
                string sb8 = effects[i, 8];
                string sb9 = effects[i, 9];
                string sb10 = effects[i, 10];
                string sb11 = effects[i, 11];
                string sb12 = effects[i, 12];
                // The 3D scene is written only when a camera or light rig value exists, so row 0
                // has none. A light rig value other than '0' selects the contrasting rig: row 1
                // ('16500000') is contrasting and row 2 ('0') is threePt.
                if (sb7 != "" || sb8 != "")
                {
                    writer.WriteStartElement("scene3d", _nsMainDrawing);
                    if (sb7 != "")
                    {
                        writer.WriteStartElement("camera", _nsMainDrawing);
                        writer.WriteAttributeString("prst", "orthographicFront");
                        writer.WriteAttributeString("fov", "0");
                        writer.WriteStartElement("rot", _nsMainDrawing);
                        writer.WriteAttributeString("lat", "0");
                        writer.WriteAttributeString("lon", "0");
                        writer.WriteAttributeString("rev", sb7);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    if (sb8 != "")
                    {
                        writer.WriteStartElement("lightRig", _nsMainDrawing);
                        writer.WriteAttributeString("rig", sb8 != "0" ? "contrasting" : "threePt");
                        writer.WriteAttributeString("dir", "t");
                        writer.WriteStartElement("rot", _nsMainDrawing);
                        writer.WriteAttributeString("lat", "0");
                        writer.WriteAttributeString("lon", "0");
                        writer.WriteAttributeString("rev", sb8);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    // sp3d always follows a written scene. Missing contour, material or bevel
                    // values only leave those attributes out; the bevelT and contourClr elements
                    // are still written.
                    writer.WriteStartElement("sp3d", _nsMainDrawing);
                    if (sb9 != "")
                    {
                        writer.WriteAttributeString("contourW", sb9);
                    }
                    if (sb10 != "")
                    {
                        writer.WriteAttributeString("prstMaterial", sb10);
                    }
                    writer.WriteStartElement("bevelT", _nsMainDrawing);
                    if (sb11 != "")
                    {
                        writer.WriteAttributeString("w", sb11);
                    }
                    if (sb12 != "")
                    {
                        writer.WriteAttributeString("h", sb12);
                    }
                    writer.WriteEndElement();
                    writer.WriteStartElement("contourClr", _nsMainDrawing);
                    writer.WriteStartElement("schemeClr", _nsMainDrawing);
                    writer.WriteAttributeString("val", "phClr");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            // The background fill list repeats the pattern of the fill list: a solid placeholder
            // fill and two scaled gradients.
            writer.WriteStartElement("bgFillStyleLst", _nsMainDrawing);
            writer.WriteStartElement("solidFill", _nsMainDrawing);
            writer.WriteStartElement("schemeClr", _nsMainDrawing);
            writer.WriteAttributeString("val", "phClr");
            writer.WriteEndElement();
            writer.WriteEndElement();
            string[,] gfills3 = new string[,]
			{
				{ "0", "", "75000", "250000" }, 
				{ "20000", "", "85000", "175000" }, 
				{ "100000", "5000", "", "350000" }
			};
            this.WriteGradFill(writer, gfills3, true);
            string[,] gfills4 = new string[,]
			{
				{ "0", "", "50000", "145000" }, 
				{ "30000", "", "65000", "155000" }, 
				{ "100000", "60000", "", "170000" }
			};
            this.WriteGradFill(writer, gfills4, true);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteEndElement();

            // The theme ends with empty object defaults and an empty extra color scheme list.
            writer.WriteStartElement("objectDefaults", _nsMainDrawing);
            writer.WriteEndElement();
            writer.WriteStartElement("extraClrSchemeLst", _nsMainDrawing);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes one gradient fill from a table of stops as described above. All stops use the
        /// placeholder color, followed by a linear shade at angle 16200000 whose scaled flag comes
        /// from the caller.
        /// </summary>
        private void WriteGradFill(XmlWriter writer, string[,] gfills, bool scaled)
        {
            writer.WriteStartElement("gradFill", _nsMainDrawing);
            writer.WriteAttributeString("rotWithShape", "1");
            writer.WriteStartElement("gsLst", _nsMainDrawing);
            for (int i = 0; i < gfills.GetLength(0); i++)
            {
                writer.WriteStartElement("gs", _nsMainDrawing);
                writer.WriteAttributeString("pos", gfills[i, 0]);
                writer.WriteStartElement("schemeClr", _nsMainDrawing);
                writer.WriteAttributeString("val", "phClr");
                if (gfills[i, 1].Length > 0)
                {
                    writer.WriteStartElement("tint", _nsMainDrawing);
                    writer.WriteAttributeString("val", gfills[i, 1]);
                    writer.WriteEndElement();
                }
                if (gfills[i, 2].Length > 0)
                {
                    writer.WriteStartElement("shade", _nsMainDrawing);
                    writer.WriteAttributeString("val", gfills[i, 2]);
                    writer.WriteEndElement();
                }
                if (gfills[i, 3].Length > 0)
                {
                    writer.WriteStartElement("satMod", _nsMainDrawing);
                    writer.WriteAttributeString("val", gfills[i, 3]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("lin", _nsMainDrawing);
            writer.WriteAttributeString("ang", "16200000");
            writer.WriteAttributeString("scaled", scaled ? "1" : "0");
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes styles.xml. Custom number formats come first, then the distinct fonts, fills and
        /// borders gathered from the book's styles, a single default cell style format, and one
        /// cellXfs entry per style that is not a style format. The cellXfs order must match the
        /// styleNames list in SaveSheet, because cells refer to styles by that position.
        /// </summary>
        private void SaveStyles(XmlWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("styleSheet", _nsMain);
            
            // numFormats
            int c = 0;
            // Format ids of 176 and above are written as custom formats, and lower ids are not
            // listed. This first loop only counts them for the count attribute.
            foreach (short k in _book._formats.Keys)
            {
                if (k >= 176)
                {
                    c++;
                }
            }
            if (c > 0)
            {
                writer.WriteStartElement("numFmts");
                writer.WriteAttributeString("count", c.ToString());
                foreach (short k in _book._formats.Keys)
                {
                    if (k >= 176)
                    {
                        writer.WriteStartElement("numFmt");
                        writer.WriteAttributeString("numFmtId", k.ToString());
                        writer.WriteAttributeString("formatCode", _book._formats[k]);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }

            // cellStyles
            List<XLStyle> styles = new List<XLStyle>();
            List<XLStyle> fonts = new List<XLStyle>();
            List<XLStyle> fills = new List<XLStyle>();
            List<XLStyle> borders = new List<XLStyle>();
            // Fills always begin with two fixed entries: an empty style with its default pattern,
            // and one with the Gray12 pattern, written as gray125. Every fillId in cellXfs counts
            // these two first.
            XLStyle st1 = new XLStyle(_book);
            XLStyle st2 = new XLStyle(_book);
            st2.BackPattern = XLPatternEnum.Gray12;
            fills.Add(st1);
            fills.Add(st2);
            XLFont textFont = null;
            // One pass over the book's styles collects the cellXfs list and the distinct fonts,
            // fills and borders, keeping the first style seen for each distinct value. Positions
            // in these lists become the fontId, fillId and borderId written later.
            for (int i = 0; i < _book._styles.Count; i++)
            {
                XLStyle s = _book._styles[i];
                if (!s.IsStyleXF)
                {
                    styles.Add(s);
                }

                bool exist = false;
                foreach (XLStyle st in fonts)
                {
                    if (OpenXmlWriter.FontEquals(s, st))
                    {
                        exist = true;
                        break;
                    }
                }
                // Styles without a font are skipped until the first font is seen. That font is
                // kept in textFont and stands in for font-less styles from then on; FontEquals
                // keeps those styles separate from styles with a real font.
                if (s.Font != null || textFont != null)
                {
                    if (!exist)
                    {
                        if (textFont == null)
                        {
                            textFont = s._font;
                        }
                        fonts.Add(s);
                    }
                }

                exist = false;
                foreach (XLStyle st in fills)
                {
                    if (OpenXmlWriter.FillEquals(s, st))
                    {
                        exist = true;
                        break;
                    }
                }
                // Styles at book index 20 and below never add a fill. Their fillId is found among
                // the fills already collected, or stays 0.
                if (!exist && i > 20) // default 
                {
                    fills.Add(s);
                }

                exist = false;
                foreach (XLStyle st in borders)
                {
                    if (OpenXmlWriter.BorderEquals(s, st))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    borders.Add(s);
                }
            }

            // StyleNormal
            List<XLStyle> named = new List<XLStyle>();
            foreach (BiffRecordStyle style in _book._nStyles)
            {
                if (style._istyBuiltIn == 0 || style._istyBuiltIn == 8) // normal & hyperlink
                {
                    int ixfe = style._ixfe & 0x7FFF;
                    XLStyle s = _book._styles[ixfe];
                    if (!s.IsStyleXF)
                    {
                        named.Insert(0, s);
                    }
                }
            }

            // fonts
            writer.WriteStartElement("fonts");
            writer.WriteAttributeString("count", fonts.Count.ToString());
            // Each font entry is written only when an equal font exists in the book's font list.
            // An entry without its own font is written with textFont.
            foreach (XLStyle s in fonts)
            {
                XLFont xlf = s._font != null ? s._font : textFont;
                for (int j = 0; j < _book._fonts.Count; j++)
                {
                    if (_book._fonts[j].Equals(xlf))
                    {
                        WriteFont(writer, xlf);
                        break;
                    }
                }
            }
            writer.WriteEndElement();

            // fills
            writer.WriteStartElement("fills");
            writer.WriteAttributeString("count", fills.Count.ToString());
            foreach (XLStyle s in fills)
            {
                writer.WriteStartElement("fill");
                writer.WriteStartElement("patternFill");
                writer.WriteAttributeString("patternType", GetPatternText(s.BackPattern));
                // For a solid pattern the back color is written as fgColor and the pattern color
                // as bgColor; other patterns swap the two. The bgColor is written with theme
                // lookup turned off.
                if (s.BackPattern == XLPatternEnum.Solid)
                {
                    if (!XLStyle.IsTransparent(s.BackColor))
                    {
                        WriteColor(writer, "fgColor", s.BackColor);
                    }
                    if (!XLStyle.IsTransparent(s.PatternColor))
                    {
                        WriteColor(writer, "bgColor", s.PatternColor, false, false);
                    }
                }
                else
                {
                    if (!XLStyle.IsTransparent(s.PatternColor))
                    {
                        WriteColor(writer, "fgColor", s.PatternColor);
                    }
                    if (!XLStyle.IsTransparent(s.BackColor))
                    {
                        WriteColor(writer, "bgColor", s.BackColor, false, false);
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // borders
            writer.WriteStartElement("borders");
            writer.WriteAttributeString("count", borders.Count.ToString());
            foreach (XLStyle s in borders)
            {
                writer.WriteStartElement("border");
                // Forward diagonals are written as diagonalDown and Backward as diagonalUp. Any
                // other flag value adds neither attribute.
                if (s.Diagonal != 0)
                {
                    switch (s.Diagonal)
                    {
                        case XLDiagonalFlags.Forward:
                            writer.WriteAttributeString("diagonalDown", "1");
                            break;
                        case XLDiagonalFlags.Backward:
                            writer.WriteAttributeString("diagonalUp", "1");
                            break;
                    }
                }
                                
                // Every side element is written, even when empty. Style and color appear only when
                // the side has a line, and a transparent color is left out.
                writer.WriteStartElement("left");
                if (s.BorderLeft != 0)
                {
                    writer.WriteAttributeString("style", GetLineText(s.BorderLeft));
                    if (!XLStyle.IsTransparent(s.BorderColorLeft))
                    {
                        WriteColor(writer, "color", s.BorderColorLeft);
                    }
                }
                writer.WriteEndElement();

                writer.WriteStartElement("right");
                if (s.BorderRight != 0)
                {
                    writer.WriteAttributeString("style", GetLineText(s.BorderRight));
                    if (!XLStyle.IsTransparent(s.BorderColorRight))
                    {
                        WriteColor(writer, "color", s.BorderColorRight);
                    }
                }
                writer.WriteEndElement();

                writer.WriteStartElement("top");
                if (s.BorderTop != 0)
                {
                    writer.WriteAttributeString("style", GetLineText(s.BorderTop));
                    if (!XLStyle.IsTransparent(s.BorderColorTop))
                    {
                        WriteColor(writer, "color", s.BorderColorTop);
                    }
                }
                writer.WriteEndElement();

                writer.WriteStartElement("bottom");
                if (s.BorderBottom != 0)
                {
                    writer.WriteAttributeString("style", GetLineText(s.BorderBottom));
                    if (!XLStyle.IsTransparent(s.BorderColorBottom))
                    {
                        WriteColor(writer, "color", s.BorderColorBottom);
                    }
                }
                writer.WriteEndElement();
                
                writer.WriteStartElement("diagonal");
                if (s.DiagonalStyle != 0)
                {
                    writer.WriteAttributeString("style", GetLineText(s.DiagonalStyle));
                    if (!XLStyle.IsTransparent(s.DiagonalColor))
                    {
                        WriteColor(writer, "color", s.DiagonalColor);
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // cellStyleXfs
            writer.WriteStartElement("cellStyleXfs");
            // The single cell style format uses a default style with every id at 0. xfId -1 leaves
            // out the xfId, applyAlignment and applyProtection attributes and the protection
            // element.
            WriteStyle(writer, new XLStyle(_book), 0, 0, 0, -1);
            writer.WriteEndElement();

            // cellXfs
            writer.WriteStartElement("cellXfs");
            writer.WriteAttributeString("count", styles.Count.ToString());
            for (int i = 0; i < styles.Count; i++)
            {
                XLStyle s = styles[i];
                // Indexes are found with the same equality tests used to build the lists, so each
                // style finds its own entry. When nothing matches, such as a font-less style seen
                // before any font, index 0 is used.
                int font = 0;
                for (int j = 0; j < fonts.Count; j++)
                {
                    XLStyle st = fonts[j];
                    if (OpenXmlWriter.FontEquals(s, st))
                    {
                        font = j;
                        break;
                    }
                }
                int fill = 0;
                for (int j = 0; j < fills.Count; j++)
                {
                    XLStyle st = fills[j];
                    if (OpenXmlWriter.FillEquals(s, st))
                    {
                        fill = j;
                        break;
                    }
                }
                int border = 0;
                for (int j = 0; j < borders.Count; j++)
                {
                    XLStyle st = borders[j];
                    if (OpenXmlWriter.BorderEquals(s, st))
                    {
                        border = j;
                        break;
                    }
                }
                // Every cell format refers to style format 0, the only one written above.
                this.WriteStyle(writer, s, font, fill, border, 0);
            }
            writer.WriteEndElement();

            // cellStyles
            bool hyperlinkStyleExists =	false;
            // Only the Normal cell style is written, bound to format 0 with built-in id 0.
            writer.WriteStartElement("cellStyles");
            writer.WriteAttributeString("count", (hyperlinkStyleExists ? "2" : "1"));
            writer.WriteStartElement("cellStyle");
            if (hyperlinkStyleExists)
            {
                writer.WriteAttributeString("name", "Hyperlink");
                writer.WriteAttributeString("xfId", "1");
                writer.WriteAttributeString("builtinId", "8");
            }
            writer.WriteAttributeString("name", "Normal");
            writer.WriteAttributeString("xfId", "0");
            writer.WriteAttributeString("builtinId", "0");
            writer.WriteEndElement();
            writer.WriteEndElement();

            // other
            writer.WriteStartElement("dxfs");
            writer.WriteAttributeString("count", "0");
            writer.WriteEndElement();
            writer.WriteStartElement("tableStyles");
            writer.WriteAttributeString("count", "0");
            writer.WriteAttributeString("defaultTableStyle", "TableStyleMedium9");
            writer.WriteEndElement();
            // A custom indexed palette is written only when the book's palette has more than eight
            // colors, each as an rgb value.
            if (_book.Palette != null && _book.Palette.Length > 8)
            {
                writer.WriteStartElement("colors");
                writer.WriteStartElement("indexedColors");
                for (int i = 0; i < _book.Palette.Length; i++)
                {
                    writer.WriteStartElement("rgbColor");
                    writer.WriteAttributeString("rgb", XLStyle.GetHexColor(_book.Palette[i]));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes one xf element. numFmtId comes from the style's format index when the style has a
        /// format. Each nonzero font, fill, border and number format id adds its apply flag. The
        /// alignment and protection apply flags are written only in cellXfs, where xfId is 0 or
        /// more.
        /// </summary>
        private void WriteStyle(XmlWriter writer, XLStyle style, int fontId, int fillId, int borderId, int xfId)
        {
            writer.WriteStartElement("xf");
            int numFmtId = style.Format != string.Empty ? style.GetFormatIndex() : 0;
            writer.WriteAttributeString("numFmtId", numFmtId.ToString());
            writer.WriteAttributeString("fontId", fontId.ToString());
            writer.WriteAttributeString("fillId", fillId.ToString());
            writer.WriteAttributeString("borderId", borderId.ToString());
            if (xfId >= 0)
            {
                writer.WriteAttributeString("xfId", xfId.ToString());
            }
            if (fontId != 0)
            {
                writer.WriteAttributeString("applyFont", "1");
            }
            if (fillId != 0)
            {
                writer.WriteAttributeString("applyFill", "1");
            }
            if (borderId != 0)
            {
                writer.WriteAttributeString("applyBorder", "1");
            }
            if (numFmtId != 0)
            {
                writer.WriteAttributeString("applyNumberFormat", "1");
            }

            // alignment
            bool alignFlag = style.WordWrap || style.Rotation != 0 || style.Indent != 0 || style.ShrinkToFit ||
                             style.Direction != XLReadingDirection.Context || (style.AlignHorz != XLAlignHorzEnum.Undefined && style.AlignHorz != XLAlignHorzEnum.General) ||
                             (style.AlignVert != XLAlignVertEnum.Undefined && style.AlignVert != XLAlignVertEnum.Bottom);
            // alignFlag is true when any alignment setting differs from the format's defaults:
            // wrapping, rotation, indent, shrink-to-fit, a reading direction other than Context, a
            // horizontal alignment other than Undefined or General, or a vertical alignment other
            // than Undefined or Bottom. It drives both applyAlignment and the alignment element.
            if (alignFlag && xfId >= 0)
            {
                writer.WriteAttributeString("applyAlignment", "1");
            }
            // An unlocked style adds applyProtection and a protection element with locked 0. A
            // locked style needs neither.
            if (!style.Locked && xfId >= 0)
            {
                writer.WriteAttributeString("applyProtection", "1");
            }
            if (style.QuotePrefix)
            {
                writer.WriteAttributeString("quotePrefix", "1");
            }
            if (alignFlag)
            {
                writer.WriteStartElement("alignment");
                if (style.AlignHorz != XLAlignHorzEnum.Undefined && style.AlignHorz != XLAlignHorzEnum.General)
                {
                    writer.WriteAttributeString("horizontal", GetAlignmentText(style.AlignHorz));
                }
                if (style.AlignVert != XLAlignVertEnum.Undefined && style.AlignVert != XLAlignVertEnum.Bottom)
                {
                    writer.WriteAttributeString("vertical", GetAlignmentText(style.AlignVert));
                }
                if (style.Rotation != 0)
                {
                    writer.WriteAttributeString("textRotation", style.Rotation.ToString());
                }
                if (style.ShrinkToFit)
                {
                    writer.WriteAttributeString("shrinkToFit", "1");
                }
                if (style.Direction != XLReadingDirection.Context)
                {
                    // The reading direction is written as the byte value of the enum.
                    writer.WriteAttributeString("readingOrder", ((byte)style.Direction).ToString());
                }
                if (style.WordWrap)
                {
                    writer.WriteAttributeString("wrapText", "1");
                }
                if (style.Indent != 0)
                {
                    writer.WriteAttributeString("indent", style.Indent.ToString());
                }
                writer.WriteEndElement();
            }

            // protect
            if (!style.Locked && xfId >= 0)
            {
                writer.WriteStartElement("protection");
                writer.WriteAttributeString("locked", "0");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes workbook.xml: file version, workbook properties with the VBA code name for macro
        /// files, one book view, the sheet list, calculation settings and the web publishing code
        /// page. The sheet list's r:id values must match SaveBookRelationships.
        /// </summary>
        private void SaveBook(XmlWriter writer)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement(string.Empty, "workbook", _nsMain);
            writer.WriteAttributeString("xmlns", _nsMain);
            writer.WriteAttributeString("xmlns", "r", null, _nsOfficeRelationships);

            // fileVersion
            writer.WriteStartElement("fileVersion");
            writer.WriteAttributeString("appName", "xl");
            writer.WriteAttributeString("lastEdited", "4");
            writer.WriteAttributeString("lowestEdited", "4");
            writer.WriteAttributeString("rupBuild", "4505");
            if (_book.FileFormat == FileFormat.OpenXmlMacro && _book.vbaCodeGuid != Guid.Empty)
            {
                // The VBA project GUID is written in the braced 'B' format and upper-cased.
                writer.WriteAttributeString("codeName", _book.vbaCodeGuid.ToString("B").ToUpper());
            }
            writer.WriteEndElement();
            
            // workbookPr
            writer.WriteStartElement("workbookPr");
            if (_book.FileFormat == FileFormat.OpenXmlMacro && !string.IsNullOrEmpty(_book.vbaCodeName))
            {
                writer.WriteAttributeString("codeName", _book.vbaCodeName);
            }
            writer.WriteEndElement();

            // activeTab is never lower than firstSheet: with firstIndex 2 and selected index 1,
            // activeTab becomes 2. Each attribute is left out when its value is zero.
            int firstIndex = _book.Sheets.FirstIndex; // global setting for firstSheet
            int selectedSheet = Math.Max(firstIndex, _book.Sheets.GetSelectedIndex()); // global selectedSheet
            
            // bookView
            writer.WriteStartElement("bookViews");
            writer.WriteStartElement("workbookView");
            writer.WriteAttributeString("xWindow", "100");
            writer.WriteAttributeString("yWindow", "100");
            writer.WriteAttributeString("windowWidth", "9000");
            writer.WriteAttributeString("windowHeight", "8000");
            if (firstIndex > 0)
            {
                writer.WriteAttributeString("firstSheet", firstIndex.ToString());
            }
            if (selectedSheet > 0)
            {
                writer.WriteAttributeString("activeTab", selectedSheet.ToString());
            }
            writer.WriteEndElement();
            writer.WriteEndElement();

            // sheets
            writer.WriteStartElement("sheets");
            // sheetId and r:id both use the 1-based position, so the third sheet gets sheetId 3
            // and rId3. SaveBookRelationships gives that same id to worksheets/sheet3.xml.
            for (int i = 0; i < _book.Sheets.Count; i++)
            {
                string refid = (i + 1).ToString();
                XLSheet sheet = _book.Sheets[i];
                writer.WriteStartElement("sheet");
                writer.WriteAttributeString("name", sheet.Name);
                writer.WriteAttributeString("sheetId", refid);
                // Only hidden sheets carry a state attribute.
                if (!sheet.Visible)
                {
                    writer.WriteAttributeString("state", "hidden");
                }
                writer.WriteAttributeString("r", "id", _nsOfficeRelationships, "rId" + refid);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // calcPr
            string calcMode = null;
            // Manual and AutoNoTable map to their own names. Auto and any other value give 'auto'.
            switch (_book.CalculationMode)
            {
                case CalculationMode.Manual:
                    calcMode = "manual";
                    break;
                case CalculationMode.AutoNoTable:
                    calcMode = "autoNoTable";
                    break;
                case CalculationMode.Auto:
                default:
                    calcMode = "auto";
                    break;                
            }
            writer.WriteStartElement("calcPr");
            writer.WriteAttributeString("calcId", "124519");
            writer.WriteAttributeString("calcMode", calcMode);
            if (_book.ReferenceMode == XLReferenceMode.R1C1)
            {
                writer.WriteAttributeString("refMode", "R1C1");
            }
            writer.WriteEndElement();

            // webPublishing
            writer.WriteStartElement("webPublishing");
            // The code page comes from the current UI culture, not from the book.
            writer.WriteAttributeString("codePage", BelbeNix.GetCodePage(CultureInfo.CurrentUICulture).ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes the workbook relationships: one per worksheet, with an rId equal to the sheet
        /// number, then the VBA project, calcChain, sharedStrings, styles and theme, skipping those
        /// that do not apply. chain and sst tell whether calcChain and sharedStrings exist.
        /// </summary>
        private void SaveBookRelationships(XmlWriter writer, bool chain, bool sst)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement(string.Empty, "Relationships", _nsRelationships);
            writer.WriteAttributeString("xmlns", _nsRelationships);

            // Worksheets
            for (int id = 0; id < _book.Sheets.Count; id++)
            {
                // The loop runs down through the ids, but each sheet's rId and target use the same
                // number, so rId2 always targets worksheets/sheet2.xml.
                string refid = (_book.Sheets.Count - id).ToString();
                writer.WriteStartElement("Relationship");
                writer.WriteAttributeString("Id", "rId" + refid);
                writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet");
                writer.WriteAttributeString("Target", "worksheets/sheet" + refid + ".xml");
                writer.WriteEndElement();
            }

            // Others
            string[,] relations = new string[,] {
				{ "vbaProject.bin", "http://schemas.microsoft.com/office/2006/relationships/vbaProject" },
				{ "calcChain.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/calcChain" }, 
				{ "sharedStrings.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings" }, 
				{ "styles.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles" }, 
				{ "theme/theme1.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme" }
			};
            int count = relations.GetLength(0);
            // The other ids count down from above the sheet ids. With 2 sheets, no calcChain,
            // shared strings and no VBA project, cur = 2 + 5 - 1 - 0 = 6. The VBA and calcChain
            // rows are skipped without decrementing, so sharedStrings gets rId6, styles rId5 and
            // theme rId4. With a VBA project, it takes rId6 and theme ends at rId3, still above
            // the sheet ids.
            int cur = _book.Sheets.Count + count - (chain ? 0 : 1) - (sst ? 0 : 1);
            for (int i = 0; i < count; i++)
            {
                string path = relations[i, 0];
                if ((path == "calcChain.xml" && !chain)
                    || (path == "vbaProject.bin" && !(_book.FileFormat == FileFormat.OpenXmlMacro && _book.vbaCodeGuid != Guid.Empty))
                    || (path == "sharedStrings.xml" && !sst))
                {
                    continue;
                }
                writer.WriteStartElement("Relationship");
                writer.WriteAttributeString("Id", "rId" + cur.ToString());
                writer.WriteAttributeString("Type", relations[i, 1]);
                writer.WriteAttributeString("Target", ConvertPath(path));
                writer.WriteEndElement();
                cur--;
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes one worksheet part in schema order: properties, dimension, view with panes and
        /// selections, format defaults, columns, cell data, protection, merges, hyperlinks, print
        /// options, margins, page setup, header and footer, breaks, and then the drawing
        /// references. It returns the hyperlink groups that need relationships, with their ids set,
        /// so Save can append the drawing references and write the relationships part.
        /// </summary>
        internal HLinkPositionCollection SaveSheet(XmlWriter writer, XLSheet sheet)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement(string.Empty, "worksheet", _nsMain);
            writer.WriteAttributeString("xmlns", _nsMain);
            writer.WriteAttributeString("xmlns", "r", null, _nsOfficeRelationships);
            // The Prepare entry is found by the sheet's index in the book. Its extents give the
            // dimension, its row list gives the rows written, and its break lists give the page
            // breaks.
            OpenXmlWriter.Prepare prepare = Prepares[_book.Sheets.IndexOf(sheet)];
            XLPrintSettings printSettings = sheet.PrintSettings;

            // sheetPr
            writer.WriteStartElement("sheetPr");

            // A code name of 1 to 32 characters is written only if its first character is not a
            // digit and none of its characters is punctuation. The loop counts characters until
            // one is rejected, and only a full count passes. 'Sheet1' passes; '1Sheet' and
            // 'My_Sheet' fail, since '_' counts as punctuation.
            if (sheet.CodeName.Length > 0 && sheet.CodeName.Length <= 32)
            {
                // must be correct name
                int digit = 0;
                string name = sheet.CodeName;
                foreach (char c in name)
                {
                    if (digit == 0 && char.IsDigit(c) || char.IsPunctuation(c))
                    {
                        break;
                    }
                    digit++;
                }
                if (digit == sheet.CodeName.Length)
                {
                    writer.WriteAttributeString("codeName", sheet.CodeName);
                }
            }
            if (!XLStyle.IsTransparent(sheet.TabColor))
            {
                WriteColor(writer, "tabColor", sheet.TabColor);
            }
            // Summary rows below and summary columns to the right are the defaults, so outlinePr
            // is written only to switch one of them off.
            if (!printSettings.OutlinesBelow || !printSettings.OutlinesRight)
            {
                writer.WriteStartElement("outlinePr");
                if (!printSettings.OutlinesBelow)
                {
                    writer.WriteAttributeString("summaryBelow", "0");
                }
                if (!printSettings.OutlinesRight)
                {
                    writer.WriteAttributeString("summaryRight", "0");
                }
                writer.WriteEndElement();
            }
            // Fit-to-page is flagged when it is set directly, or when auto-scaling has a page
            // count in either direction.
            if (printSettings.FitToPage || (printSettings.AutoScale && (printSettings.FitPagesAcross > 0 || printSettings.FitPagesDown > 0)))
            {
                writer.WriteStartElement("pageSetUpPr");
                writer.WriteAttributeString("fitToPage", "1");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // dimension
            writer.WriteStartElement("dimension");
            // A one-cell extent is written as a single reference, otherwise as a range: minimum
            // 0,0 and maximum 2,3 give 'A1:D3'.
            if (prepare.MinRow == prepare.MaxRow && prepare.MinCol == prepare.MaxCol)
            {
                writer.WriteAttributeString("ref", ToA1Format(prepare.MinRow, prepare.MinCol));
            }
            else
            {
                writer.WriteAttributeString("ref", ToA1Format(prepare.MinRow, prepare.MinCol) + ":" + ToA1Format(prepare.MaxRow, prepare.MaxCol));
            }
            writer.WriteEndElement();

            // sheetViews
            writer.WriteStartElement("sheetViews");
            writer.WriteStartElement("sheetView");
            if (!sheet.ShowGridLines)
            {
                writer.WriteAttributeString("showGridLines", "0");
            }
            if (!sheet.ShowHeaders)
            {
                writer.WriteAttributeString("showRowColHeaders", "0");
            }
            // Only the page-break-preview and page-layout views are named; the normal view writes
            // no view attribute.
            if (sheet.ViewLayout == ViewLayout.PageBreakPreview)
            {
                writer.WriteAttributeString("view", "pageBreakPreview");
            }
            else if (sheet.ViewLayout == ViewLayout.PageLayout)
            {
                writer.WriteAttributeString("view", "pageLayout");
            }
            if (!sheet.ShowZeros)
            {
                writer.WriteAttributeString("showZeros", "0");
            }
            // zoomScaleNormal is written only outside the normal view, and zoomScale only when it
            // is not 100.
            if (sheet.ViewLayout != ViewLayout.Normal)
            {
                writer.WriteAttributeString("zoomScaleNormal", sheet.ScaleNormal.ToString());
            }
            if (sheet.Scale != 100)
            {
                writer.WriteAttributeString("zoomScale", sheet.Scale.ToString());
            }
            // Only a visible sheet that the book reports as selected is marked tabSelected.
            if (sheet.Visible && sheet.Book.Sheets.IsSelected(sheet))
            {
                writer.WriteAttributeString("tabSelected", "1");
            }
            // The grid color is written by palette index, and only when it is not transparent and
            // its index is not 64.
            if (!XLStyle.IsTransparent(sheet.GridColor) && sheet.Book.IndexFromColor(sheet.GridColor) != 64)
            {
                writer.WriteAttributeString("defaultGridColor", "0");
                writer.WriteAttributeString("colorId", sheet.Book.IndexFromColor(sheet.GridColor).ToString());
            }
            writer.WriteAttributeString("workbookViewId", "0");
            // Frozen columns and rows become xSplit and ySplit, and the pane's topLeftCell is
            // (TopRow, LeftColumn). When the split lies before that cell, the view's topLeftCell
            // is the split cell. Two frozen rows and one frozen column with TopRow 10 and
            // LeftColumn 1 give a view topLeftCell of B3 and a pane topLeftCell of B11. A
            // PaneIndex without a listed case writes no activePane.
            if (sheet.Rows.Frozen > 0 || sheet.Columns.Frozen > 0)
            {
                int split0 = sheet.Columns.Frozen;
                int split1 = sheet.Rows.Frozen;
                int left0 = sheet.TopRow;
                int left1 = sheet.LeftColumn;
                if (split1 < left0 || split0 < left1)
                {
                    writer.WriteAttributeString("topLeftCell", ToA1Format(split1, split0));
                }
                writer.WriteStartElement("pane");
                if (split0 > 0)
                {
                    writer.WriteAttributeString("xSplit", split0.ToString());
                }
                if (split1 > 0)
                {
                    writer.WriteAttributeString("ySplit", split1.ToString());
                }
                writer.WriteAttributeString("topLeftCell", ToA1Format(left0, left1));
                switch (sheet.PaneIndex)
                {
                    case XLSheet.PaneIndexEnum.HorizSplit:
                        writer.WriteAttributeString("activePane", "bottomLeft");
                        break;
                    case XLSheet.PaneIndexEnum.VertSplit:
                        writer.WriteAttributeString("activePane", "topRight");
                        break;
                    case XLSheet.PaneIndexEnum.TwoSplit:
                        writer.WriteAttributeString("activePane", "bottomRight");
                        break;
                }
                writer.WriteAttributeString("state", "frozen");
                writer.WriteEndElement();
            }
            // Each selected range is sorted into one of four pane buckets by GetPane. sb0 to sb3
            // collect space-separated references for top-left, top-right, bottom-left and
            // bottom-right. cell0 to cell3 keep the first cell of the active range, or of the
            // first range, in each pane. activeCell ends up as the text of the last range.
            if (sheet.SelectedCells.Count > 0)
            {
                int act = sheet.SelectedCells.ActiveIndex;
                string activeCell = string.Empty;
                string cell0 = string.Empty;
                string cell1 = string.Empty;
                string cell2 = string.Empty;
                string cell3 = string.Empty;
                StringBuilder sb0 = new StringBuilder();
                StringBuilder sb1 = new StringBuilder();
                StringBuilder sb2 = new StringBuilder();
                StringBuilder sb3 = new StringBuilder();
                for (int i = 0; i < sheet.SelectedCells.Count; i++)
                {
                    XLCellRange cr = sheet.SelectedCells[i];
                    string cell = cr.ToCellString();
                    // A sheet prefix such as 'Sheet1!' is removed, leaving just the cells, e.g.
                    // 'A1:B2'.
                    int u = cell.IndexOf('!');
                    if (u != -1)
                    {
                        cell = cell.Substring(u + 1);
                    }
                    activeCell = cell;
                    XLSheet.PaneEnum pe = sheet.GetPane(cr);
                    // The last range can be moved to the pane that matches PaneIndex when that
                    // pane's bucket is still empty, so a split view gets a selection in its active
                    // pane.
                    if (!string.IsNullOrEmpty(cell) && i == sheet.SelectedCells.Count - 1)
                    {
                        switch (sheet.PaneIndex)
                        {
                            case XLSheet.PaneIndexEnum.HorizSplit:
                                if (!cell.Equals(sb0) && sb2.Length == 0)
                                {
                                    pe = XLSheet.PaneEnum.BottomLeft;
                                }
                                break;
                            case XLSheet.PaneIndexEnum.VertSplit:
                                if (!cell.Equals(sb0) && sb1.Length == 0)
                                {
                                    pe = XLSheet.PaneEnum.TopRight;
                                }
                                break;
                            case XLSheet.PaneIndexEnum.TwoSplit:
                                if (!cell.Equals(cell2) && sb3.Length == 0)
                                {
                                    pe = XLSheet.PaneEnum.BottomRight;
                                }
                                break;
                        }
                    }
                    switch (pe)
                    {
                        case XLSheet.PaneEnum.TopLeft:
                            if (i == act || cell0 == string.Empty)
                            {
                                // Only the first cell of a range is kept: 'B2:C5' gives 'B2'.
                                cell0 = cell.Split(':')[0];
                            }
                            if (sb0.Length > 0)
                            {
                                sb0.Append(' ');
                            }
                            sb0.Append(cell);
                            break;
                        case XLSheet.PaneEnum.TopRight:
                            if (i == act || cell1 == string.Empty)
                            {
                                cell1 = cell.Split(':')[0];
                            }
                            if (sb1.Length > 0)
                            {
                                sb1.Append(' ');
                            }
                            sb1.Append(cell);
                            break;
                        case XLSheet.PaneEnum.BottomLeft:
                            if (i == act || cell2 == string.Empty)
                            {
                                cell2 = cell.Split(':')[0];
                            }
                            if (sb2.Length > 0)
                            {
                                sb2.Append(' ');
                            }
                            sb2.Append(cell);
                            break;
                        case XLSheet.PaneEnum.BottomRight:
                            if (i == act || cell3 == string.Empty)
                            {
                                cell3 = cell.Split(':')[0];
                            }
                            if (sb3.Length > 0)
                            {
                                sb3.Append(' ');
                            }
                            sb3.Append(cell);
                            break;
                    }
                }

                // The top-left selection is written for a visible sheet that has ranges there.
                // When the last range's text equals all of sb0, a horizontal or vertical split
                // labels that selection with its pane. In every such case selection becomes true,
                // which suppresses the top-right and bottom-left elements below; the bottom-right
                // one is still considered.
                bool selection = false;
                if (sheet.Visible && sb0.Length > 0)
                {
                    writer.WriteStartElement("selection");
                    if (activeCell.Equals(sb0.ToString()))
                    {
                        switch (sheet.PaneIndex)
                        {
                            case XLSheet.PaneIndexEnum.HorizSplit:
                                writer.WriteAttributeString("pane", "bottomLeft");
                                break;
                            case XLSheet.PaneIndexEnum.VertSplit:
                                writer.WriteAttributeString("pane", "topRight");
                                break;
                        }
                        selection = true;
                    }
                    // activeCell is written only for a split sheet. activeCellId is written only
                    // when the active index is above 0 and no other pane has ranges.
                    if (!string.IsNullOrEmpty(cell0) && sheet.PaneIndex != XLSheet.PaneIndexEnum.NoSplit)
                    {
                        writer.WriteAttributeString("activeCell", cell0);
                    }
                    if (act > 0 && sb1.Length == 0 && sb2.Length == 0 && sb3.Length == 0)
                    {
                        writer.WriteAttributeString("activeCellId", act.ToString());
                    }
                    writer.WriteAttributeString("sqref", sb0.ToString());
                    writer.WriteEndElement();
                }
                // The top-right and bottom-left selections are written when their bucket has
                // ranges, when the split type matches, or when the sheet has no split, unless the
                // top-left element has already claimed the selection.
                if (!selection && (sb1.Length > 0 || sheet.PaneIndex == XLSheet.PaneIndexEnum.VertSplit || sheet.PaneIndex == XLSheet.PaneIndexEnum.NoSplit))
                {
                    writer.WriteStartElement("selection");
                    writer.WriteAttributeString("pane", "topRight");
                    if (!string.IsNullOrEmpty(cell1) && sheet.PaneIndex == XLSheet.PaneIndexEnum.VertSplit)
                    {
                        writer.WriteAttributeString("activeCell", cell1);
                    }
                    else if (sb1.Length > 0 && sb1.ToString().Equals(cell1))
                    {
                        writer.WriteAttributeString("activeCell", cell1);
                    }
                    if (sb1.Length > 0)
                    {
                        writer.WriteAttributeString("sqref", sb1.ToString());
                    }
                    writer.WriteEndElement();
                }
                if (!selection && (sb2.Length > 0 || sheet.PaneIndex == XLSheet.PaneIndexEnum.HorizSplit || sheet.PaneIndex == XLSheet.PaneIndexEnum.NoSplit))
                {
                    writer.WriteStartElement("selection");
                    writer.WriteAttributeString("pane", "bottomLeft");
                    if (!string.IsNullOrEmpty(cell2) && sheet.PaneIndex == XLSheet.PaneIndexEnum.HorizSplit)
                    {
                        writer.WriteAttributeString("activeCell", cell2);
                    }
                    else if (sb2.Length > 0 && sb2.ToString().Equals(cell2))
                    {
                        writer.WriteAttributeString("activeCell", cell2);
                    }
                    if (sb2.Length > 0)
                    {
                        writer.WriteAttributeString("sqref", sb2.ToString());
                    }
                    writer.WriteEndElement();
                }
                // A bottom-right selection is written whenever that bucket has ranges or the sheet
                // has no split, whatever the value of selection.
                if (sb3.Length > 0 || sheet.PaneIndex == XLSheet.PaneIndexEnum.NoSplit)
                {
                    writer.WriteStartElement("selection");
                    writer.WriteAttributeString("pane", "bottomRight");
                    if (!string.IsNullOrEmpty(cell3))
                    {
                        writer.WriteAttributeString("activeCell", cell3);
                    }
                    if (sb3.Length > 0)
                    {
                        writer.WriteAttributeString("sqref", sb3.ToString());
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();

            // sheetFormatPr
            writer.WriteStartElement("sheetFormatPr");
            // Default widths are divided by the book's TwipsPerChar, and default heights by 20. A
            // default row height of 300 is written as 15, which differs from 12.75 and so also
            // sets customHeight. Flag bit 0x1000 of the default-row flags forces customHeight as
            // well.
            float dcw = (float)sheet.DefaultColumnWidth / _book.TwipsPerChar;
            if (dcw > 0 && !sheet.IsDefaultWidth)
            {
                writer.WriteAttributeString("defaultColWidth", dcw.ToString(CultureInfo.InvariantCulture));
            }
            float drh = sheet.DefaultRowHeight / 20f;
            writer.WriteAttributeString("defaultRowHeight", drh.ToString(CultureInfo.InvariantCulture));
            if (drh != 12.75f || (sheet._defRowHeightFlags & 0x1000) != 0)
            {
                writer.WriteAttributeString("customHeight", "1");
            }
            if (sheet.RowMaxLevel > 0)
            {
                writer.WriteAttributeString("outlineLevelRow", sheet.RowMaxLevel.ToString());
            }
            if (sheet.ColumnMaxLevel > 0)
            {
                writer.WriteAttributeString("outlineLevelCol", sheet.ColumnMaxLevel.ToString());
            }
            writer.WriteEndElement();

            // Built with the same filter and order as the cellXfs list in SaveStyles, so GetIndex
            // returns the xf index that a cell, row or column must carry. -1 means there is no
            // entry, and the attribute is left out.
            XLStyleList styleNames = new XLStyleList();
            foreach (XLStyle style in _book._styles)
            {
                if (!style.IsStyleXF)
                {
                    styleNames.Add(style);
                }
            }

            // cols
            OpenXmlWriter.Extreme column = null;
            // Consecutive columns with the same settings are merged into runs, and each run
            // becomes one col element. columns holds the runs; column is the run still open.
            List<OpenXmlWriter.Extreme> columns = new List<OpenXmlWriter.Extreme>();
            for (int i = 0; i < sheet.Columns.Count; i++)
            {
                XLColumn col = sheet.Columns[i];
                if (column != null)
                {
                    // A column joins the open run when it matches the run's first column in
                    // visibility, width, style object and outline level. The run's Maximum then
                    // grows by one.
                    XLColumn c = sheet.Columns[column.Position];
                    if (c.Visible == col.Visible
                        && c.Width == col.Width
                        && c._style == col._style
                        && c.OutlineLevel == col.OutlineLevel)
                    {
                        column.Maximum++;
                        continue;
                    }
                }
                // A default column (visible, width -1, no style, outline level 0) closes the run
                // and is not written. Any other column opens a new run at its own index. Columns 0
                // to 2 at width 500, column 3 default and column 4 hidden give the runs 1-3 and
                // 5-5, written 1-based.
                if (col.Visible && col.Width == -1 && col._style == null && col.OutlineLevel == 0)
                {
                    column = null;
                }
                else
                {
                    columns.Add(column = new OpenXmlWriter.Extreme(i, i, i));
                }
            }

            if (columns.Count > 0)
            {
                writer.WriteStartElement("cols");
                foreach (OpenXmlWriter.Extreme col in columns)
                {
                    writer.WriteStartElement("col");
                    XLColumn c = sheet.Columns[col.Position];
                    writer.WriteAttributeString("min", (1 + col.Minimum).ToString());
                    writer.WriteAttributeString("max", (1 + col.Maximum).ToString());
                    if (c.Visible)
                    {
                        // A visible run writes its own width, or the sheet default when its width
                        // is -1, in characters via TwipsPerChar. A hidden run writes width 0.
                        // customWidth marks an explicit width or a hidden run. Outline level and
                        // collapsed come from the run's first column.
                        float width = (float)(c.Width != -1 ? c.Width : sheet.DefaultColumnWidth) / (float)_book.TwipsPerChar;
                        writer.WriteAttributeString("width", width.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        writer.WriteAttributeString("width", "0");
                        writer.WriteAttributeString("hidden", "1");
                    }
                    if (c.Style != null)
                    {
                        int idx = styleNames.GetIndex(c.Style.UniqueCode);
                        if (idx != -1)
                        {
                            writer.WriteAttributeString("style", idx.ToString());
                        }
                    }
                    if (c.Width != -1 || !c.Visible)
                    {
                        writer.WriteAttributeString("customWidth", "1");
                    }
                    if (c.OutlineLevel > 0)
                    {
                        writer.WriteAttributeString("outlineLevel", c.OutlineLevel.ToString());
                    }
                    if (c.Collapsed)
                    {
                        writer.WriteAttributeString("collapsed", "1");
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            // sheetData
            int relHLinkId = 0;
            // relHLinks maps a cleaned hyperlink text to the index of its first group in
            // hyperlinks, so cells with the same target share a group. relHLinkId later counts the
            // groups that need relationships.
            Dictionary<string, int> relHLinks = new Dictionary<string, int>();
            HLinkPositionCollection hyperlinks = new HLinkPositionCollection();
            writer.WriteStartElement("sheetData");
            foreach (OpenXmlWriter.Extreme rw in prepare.Extrimes)
            {
                int row = rw.Position, minCol = rw.Minimum, maxCol = rw.Maximum;
                // A row whose recorded span is 0 to 0 uses the sheet-wide column range, both for
                // its spans attribute and for the cells it scans.
                if (minCol == maxCol && maxCol == 0)
                {
                    minCol = prepare.MinCol;
                    maxCol = prepare.MaxCol;
                }
                XLRow xlrow = sheet.Rows[row];
                writer.WriteStartElement("row");
                // Row numbers and spans are 1-based: row index 4 with columns 2 to 6 is written as
                // r='5' spans='3:7'.
                writer.WriteAttributeString("r", (row + 1).ToString());
                writer.WriteAttributeString("spans", (minCol + 1).ToString() + ":" + (maxCol + 1).ToString());
                if (!xlrow.Visible)
                {
                    writer.WriteAttributeString("hidden", "1");
                }
                if (xlrow._style != null)
                {
                    int idx = styleNames.GetIndex(xlrow._style.UniqueCode);
                    if (idx != -1)
                    {
                        writer.WriteAttributeString("s", idx.ToString());
                        writer.WriteAttributeString("customFormat", "1");
                    }
                }
                // A row height below zero writes no ht. Otherwise the height is divided by 20, so
                // 255 gives 12.75.
                if (xlrow.Height >= 0)
                {
                    float h = (float)(xlrow.Height / 20f);
                    writer.WriteAttributeString("ht", h.ToString(CultureInfo.InvariantCulture));
                    if (xlrow.IsCustomHeight)
                    {
                        writer.WriteAttributeString("customHeight", "1");
                    }
                }
                // The outline level is written only for rows flagged IsSubtotal.
                if (xlrow.IsSubtotal)
                {
                    writer.WriteAttributeString("outlineLevel", xlrow.OutlineLevel.ToString());
                }
                if (xlrow.Collapsed)
                {
                    writer.WriteAttributeString("collapsed", "1");
                }
                for (int i = minCol; i <= maxCol; i++)
                {
                    XLCell cell = sheet.GetCell(row, i);
                    if (cell != null)
                    {
                        // The style written is the cell's own, or else the row's, or else the
                        // column's.
                        XLStyle style = cell.Style;
                        if (style == null)
                        {
                            style = xlrow._style;
                        }
                        if (style == null)
                        {
                            style = sheet.Columns[i]._style;
                        }
                        object value = cell._value;
                        // A cell element is written for a value that is not a picture, for a
                        // hyperlink or a formula, or for a cell with its own cell format. A cell
                        // whose only style comes from its row or column is skipped unless one of
                        // the others applies.
                        if ((value != null && (!(value is Image || value is XLPictureShape))) ||
                            cell.Hyperlink != null || cell._formula != null || (cell.Style != null && !cell.Style.IsStyleXF))
                        {
                            writer.WriteStartElement("c");
                            writer.WriteAttributeString("r", OpenXmlWriter.ToA1Format(row, i));
                            if (style != null && !style.IsStyleXF)
                            {
                                int idx = styleNames.GetIndex(style.UniqueCode);
                                if (idx != -1)
                                {
                                    writer.WriteAttributeString("s", idx.ToString());
                                }
                            }
                            if (value != null)
                            {
                                // SaveCellValue receives null as the formula here, so only the
                                // type and the value are written.
                                this.SaveCellValue(writer, value, null);
                            }
                            if (cell.Hyperlink != null)
                            {
                                // The stored text loses a leading '#'. The grouping key also trims
                                // spaces, tabs, a few control characters and single quotes at both
                                // ends, so '#Data!A1 ' and 'Data!A1' share the key 'Data!A1'.
                                string uh = cell.Hyperlink.TrimStart('#');
                                string ht = uh.Trim(new char[] { ' ', '\0', '\x0001', '\b', '\t', '\'' });
                                if (relHLinks.ContainsKey(ht))
                                {
                                    int rhl = relHLinks[ht];
                                    // The index is checked because HLinkPositionCollection
                                    // silently drops items beyond its cap, which can leave a key
                                    // pointing past the end of the collection.
                                    if (rhl >= 0 && rhl < hyperlinks.Count)
                                    {
                                        HLinkPosition hl = hyperlinks[rhl];
                                        // The chain is walked to its last block, which is the only
                                        // block that can still grow.
                                        for (; hl.Next != null; hl = hl.Next) ;
                                        // A single-row block grows by one column when this cell
                                        // directly follows its last column in the same row, and a
                                        // single-column block grows by one row when this cell lies
                                        // directly below it. Any other cell starts a new block.
                                        if (hl.Rows == 1 && row == hl.Row && i == hl.Column + hl.Columns)
                                        {
                                            hl.Columns++;
                                        }
                                        else if (hl.Columns == 1 && i == hl.Column && row == hl.Row + hl.Rows)
                                        {
                                            hl.Rows++;
                                        }
                                        else
                                        {
                                            hl.Next = new HLinkPosition(uh, row, i);
                                        }
                                    }
                                }
                                else
                                {
                                    relHLinks.Add(ht, hyperlinks.Count);
                                    hyperlinks.Add(new HLinkPosition(uh, row, i));
                                }
                            }
                            writer.WriteEndElement();
                        }
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // sheetProtection
            if (sheet.Locked)
            {
                writer.WriteStartElement("sheetProtection");
                writer.WriteAttributeString("sheet", "1");
                writer.WriteAttributeString("objects", "1");
                writer.WriteAttributeString("scenarios", "1");
                writer.WriteEndElement();
            }

            // mergeCells
            if (sheet.MergedCells.Count > 0)
            {
                writer.WriteStartElement("mergeCells");
                writer.WriteAttributeString("count", sheet.MergedCells.Count.ToString());
                foreach (XLCellRange cr in sheet.MergedCells)
                {
                    writer.WriteStartElement("mergeCell");
                    writer.WriteAttributeString("ref", ToA1Format(cr.RowFrom, cr.ColumnFrom) + ":" + ToA1Format(cr.RowTo, cr.ColumnTo));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            // hyperlinks
            if (hyperlinks.Count > 0)
            {
                // Every block of every group is written with its range. A target that names a
                // sheet of this book becomes a location attribute; any other target gets an r:id
                // from SetId. Groups with no external block are removed, so no relationship is
                // written for them, and relHLinkId counts the rest. Two external groups receive
                // rId1 and rId2.
                writer.WriteStartElement("hyperlinks");
                for (int i = 0; i < hyperlinks.Count; i++)
                {
                    bool exist = false;
                    for (HLinkPosition hlink = hyperlinks[i]; hlink != null; hlink = hlink.Next)
                    {
                        writer.WriteStartElement("hyperlink");
                        if (hlink.Rows > 1 || hlink.Columns > 1)
                        {
                            // A block of 3 columns starting at row 0, column 1 gives 'B1:D1'.
                            writer.WriteAttributeString("ref", string.Format("{0}:{1}",
                                ToA1Format(hlink.Row, hlink.Column), ToA1Format(hlink.Row + hlink.Rows - 1, hlink.Column + hlink.Columns - 1)));
                        }
                        else
                        {
                            writer.WriteAttributeString("ref", ToA1Format(hlink.Row, hlink.Column));
                        }
                        if (IsInternalLink(hlink.HLink, sheet.Book))
                        {
                            writer.WriteAttributeString("location", hlink.HLink);
                        }
                        else
                        {
                            hlink.SetId(hyperlinks, 1 + relHLinkId);
                            writer.WriteAttributeString("r", "id", _nsOfficeRelationships, "rId" + hlink.Id);
                            exist = true;
                        }
                        writer.WriteEndElement();
                    }
                    if (!exist)
                    {
                        hyperlinks.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        relHLinkId++;
                    }
                }
                writer.WriteEndElement();
            }

            // printOptions
            if (printSettings.CenterHorizontal || printSettings.CenterVertical || printSettings.PrintGridlines || printSettings.PrintHeaders)
            {
                writer.WriteStartElement("printOptions");
                if (printSettings.CenterHorizontal)
                {
                    writer.WriteAttributeString("horizontalCentered", "1");
                }
                if (printSettings.CenterVertical)
                {
                    writer.WriteAttributeString("verticalCentered", "1");
                }
                if (printSettings.PrintHeaders)
                {
                    writer.WriteAttributeString("headings", "1");
                }
                if (printSettings.PrintGridlines)
                {
                    writer.WriteAttributeString("gridLines", "1");
                }
                writer.WriteEndElement();
            }

            // pageMargins
            writer.WriteStartElement("pageMargins");
            // Negative margins are replaced by 0.75 for left and right, 1 for top and bottom, and
            // 0.5 for header and footer. Values are written in the invariant culture.
            double left = printSettings.MarginLeft < 0 ? 0.75d : printSettings.MarginLeft;
            double right = printSettings.MarginRight < 0 ? 0.75d : printSettings.MarginRight;
            double top = printSettings.MarginTop < 0 ? 1d : printSettings.MarginTop;
            double bottom = printSettings.MarginBottom < 0 ? 1d : printSettings.MarginBottom;
            double header = printSettings.MarginHeader < 0 ? 0.5d : printSettings.MarginHeader;
            double footer = printSettings.MarginFooter < 0 ? 0.5d : printSettings.MarginFooter;
            var ci = CultureInfo.InvariantCulture;
            writer.WriteAttributeString("left", left.ToString(ci));
            writer.WriteAttributeString("right", right.ToString(ci));
            writer.WriteAttributeString("top", top.ToString(ci));
            writer.WriteAttributeString("bottom", bottom.ToString(ci));
            writer.WriteAttributeString("header", header.ToString(ci));
            writer.WriteAttributeString("footer", footer.ToString(ci));
            writer.WriteEndElement();

            // pageSetup
            bool isH = printSettings.IsHeaderFooter;
            // pso marks the page-setup values that also need a paperSize attribute: an explicit
            // paper size, landscape, a scale other than 100, auto-scaling, or an explicit page
            // count. The pageSetup element is written for these and for any other print option
            // named in the condition.
            bool pso = printSettings._paperSize >= 0 ||
                       printSettings.Landscape ||
                       printSettings.ScalingFactor != 100 ||
                       printSettings.AutoScale ||
                       printSettings._pagesAcross != -1 ||
                       printSettings._pagesDown != -1;
            if (pso || isH ||
                !printSettings.AlignWithMargins || !printSettings.ScaleWithDocument || printSettings.CenterHorizontal ||
                printSettings.CenterVertical || printSettings.PrintHeaders || printSettings.StartPage != 1 ||
                printSettings.BlackAndWhite || printSettings.DraftQuality || printSettings.PrintPagesInRows ||
                printSettings.Copies > 1)
            {
                writer.WriteStartElement("pageSetup");
                if (pso)
                {
                    writer.WriteAttributeString("paperSize", ((int)printSettings.PaperKind).ToString());
                }
                if (printSettings.ScalingFactor != 100)
                {
                    writer.WriteAttributeString("scale", printSettings.ScalingFactor.ToString());
                }
                if (printSettings.StartPage != 1)
                {
                    writer.WriteAttributeString("firstPageNumber", printSettings.StartPage.ToString());
                }
                // fitToHeight and fitToWidth are written under auto-scaling, or when that
                // direction has an explicit page count.
                if (printSettings._autoScale || printSettings._pagesDown != -1)
                {
                    writer.WriteAttributeString("fitToHeight", printSettings.FitPagesDown.ToString());
                }
                if (printSettings._autoScale || printSettings._pagesAcross != -1)
                {
                    writer.WriteAttributeString("fitToWidth", printSettings.FitPagesAcross.ToString());
                }
                writer.WriteAttributeString("orientation", printSettings.Landscape ? "landscape" : "portrait");
                if (printSettings.BlackAndWhite)
                {
                    writer.WriteAttributeString("blackAndWhite", "1");
                }
                if (printSettings.DraftQuality)
                {
                    writer.WriteAttributeString("draft", "1");
                }
                // useFirstPageNumber is paired with firstPageNumber, so a custom start page is
                // actually used.
                if (printSettings.StartPage != 1)
                {
                    writer.WriteAttributeString("useFirstPageNumber", "1");
                }
                if (printSettings.PrintPagesInRows)
                {
                    writer.WriteAttributeString("pageOrder", "overThenDown");
                }
                if (printSettings.Copies > 1)
                {
                    writer.WriteAttributeString("copies", printSettings.Copies.ToString());
                }
                writer.WriteEndElement();
            }

            // headerFooter
            if (isH || !printSettings.ScaleWithDocument || !printSettings.AlignWithMargins)
            {
                // Correction is applied to the print settings only when header or footer text
                // exists, before their strings are read. The element is also written without text
                // when ScaleWithDocument or AlignWithMargins is false.
                if (isH)
                {
                    printSettings.Correction();
                }
                writer.WriteStartElement("headerFooter");
                // Separate even or first-page texts switch on differentOddEven and differentFirst,
                // so the corresponding elements below are honoured.
                if (printSettings.HeaderEven.Length > 0 || printSettings.FooterEven.Length > 0)
                {
                    writer.WriteAttributeString("differentOddEven", "1");
                }
                if (printSettings.HeaderFirst.Length > 0 || printSettings.FooterFirst.Length > 0)
                {
                    writer.WriteAttributeString("differentFirst", "1");
                }
                writer.WriteAttributeString("scaleWithDoc", printSettings.ScaleWithDocument ? "1" : "0");
                writer.WriteAttributeString("alignWithMargins", printSettings.AlignWithMargins ? "1" : "0");
                if (printSettings.Header.Length > 0)
                {
                    writer.WriteStartElement("oddHeader");
                    writer.WriteString(printSettings.Header);
                    writer.WriteEndElement();
                }
                if (printSettings.Footer.Length > 0)
                {
                    writer.WriteStartElement("oddFooter");
                    writer.WriteString(printSettings.Footer);
                    writer.WriteEndElement();
                }
                if (printSettings.HeaderEven.Length > 0)
                {
                    writer.WriteStartElement("evenHeader");
                    writer.WriteString(printSettings.HeaderEven);
                    writer.WriteEndElement();
                }
                if (printSettings.FooterEven.Length > 0)
                {
                    writer.WriteStartElement("evenFooter");
                    writer.WriteString(printSettings.FooterEven);
                    writer.WriteEndElement();
                }
                if (printSettings.HeaderFirst.Length > 0)
                {
                    writer.WriteStartElement("firstHeader");
                    writer.WriteString(printSettings.HeaderFirst);
                    writer.WriteEndElement();
                }
                if (printSettings.FooterFirst.Length > 0)
                {
                    writer.WriteStartElement("firstFooter");
                    writer.WriteString(printSettings.FooterFirst);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            // pageBreak
            if (prepare.RowBreaks.Count > 0)
            {
                // Break ids are 1-based positions, so a break recorded at row 9 is written as id
                // 10. Every break is marked manual, and both count attributes repeat the list
                // length.
                writer.WriteStartElement("rowBreaks");
                writer.WriteAttributeString("count", prepare.RowBreaks.Count.ToString());
                writer.WriteAttributeString("manualBreakCount", prepare.RowBreaks.Count.ToString());
                for (int i = 0; i < prepare.RowBreaks.Count; i++)
                {
                    writer.WriteStartElement("brk");
                    writer.WriteAttributeString("id", (prepare.RowBreaks[i] + 1).ToString());
                    writer.WriteAttributeString("max", "16383");
                    writer.WriteAttributeString("man", "1");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (prepare.ColBreaks.Count > 0)
            {
                writer.WriteStartElement("colBreaks");
                writer.WriteAttributeString("count", prepare.ColBreaks.Count.ToString());
                writer.WriteAttributeString("manualBreakCount", prepare.ColBreaks.Count.ToString());
                for (int i = 0; i < prepare.ColBreaks.Count; i++)
                {
                    writer.WriteStartElement("brk");
                    writer.WriteAttributeString("id", (prepare.ColBreaks[i] + 1).ToString());
                    writer.WriteAttributeString("max", "1048575");
                    writer.WriteAttributeString("man", "1");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            // canvas
            if (sheet.Shapes.Count > 0)
            {
                // The drawing reference takes the id after the external hyperlink groups, and the
                // legacy drawing takes the next one. Save computes the same ids when it adds these
                // parts to the sheet's relationships, so both orders must stay in step.
                ++relHLinkId;
                writer.WriteStartElement("drawing");
                writer.WriteAttributeString("r", "id", _nsOfficeRelationships, string.Format("rId{0}", relHLinkId));
                writer.WriteEndElement();
            }

            // drawing Ex (VML)
            if (sheet.HasDrawingEx)
            {
                ++relHLinkId;
                writer.WriteStartElement("legacyDrawingHF");
                writer.WriteAttributeString("r", "id", _nsOfficeRelationships, string.Format("rId{0}", relHLinkId));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();

            return hyperlinks;
        }

        /// <summary>
        /// Writes one relationship per group head in the collection, using the head's id. A head
        /// whose id is still below zero gets one through SetId. The type comes from
        /// GetRelationType, and a 'hyperlink' target is marked External.
        /// </summary>
        internal void SaveSheetRelationships(XmlWriter writer, HLinkPositionCollection hyperlinks)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("Relationships", _nsRelationships);

            // hyperlinks
            for (int i = 0; i < hyperlinks.Count; i++)
            {
                HLinkPosition hlink = hyperlinks[i];
                if (hlink.Id < 0)
                {
                    hlink.SetId(hyperlinks, -1);
                }
                string type = GetRelationType(hlink.HLink);
                writer.WriteStartElement("Relationship");
                writer.WriteAttributeString("Id", "rId" + hlink.Id);
                writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" + type);
                writer.WriteAttributeString("Target", ConvertPath(hlink.HLink));
                if (type.Equals("hyperlink"))
                {
                    writer.WriteAttributeString("TargetMode", "External");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes the sheet's drawing part, using only picture shapes; each becomes a two-cell
        /// anchor holding a pic element. Relations are collected in the returned list in id order,
        /// and a picture's link, if any, takes the next id before its image. A linked picture
        /// followed by an unlinked one gives link rId1, image rId2 and image rId3.
        /// </summary>
        internal HLinkPositionCollection SaveCanvas(XmlWriter writer, XLSheet sheet)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("xdr", "wsDr", _nsSheetDrawing);
            writer.WriteAttributeString("xmlns", "xdr", null, _nsSheetDrawing);
            writer.WriteAttributeString("xmlns", "a", null, _nsMainDrawing);

            // shapes
            HLinkPositionCollection hlinks = new HLinkPositionCollection();
            for (int i = 0; i < sheet.Shapes.Count; i++)
            {
                XLShape shape = sheet.Shapes[i];
                if (shape is XLPictureShape)
                {
                    XLPictureShape pct = (XLPictureShape)shape;
                    // hlink
                    int relationLinkId = -1;
                    if (pct.Hyperlink != string.Empty)
                    {
                        relationLinkId = 1 + hlinks.Count;
                        hlinks.Add(new HLinkPosition(pct.Hyperlink));
                    }
                    // image
                    ImageFormat imgFormat = OpenXmlWriter.GetBaseImageFormat(pct.Image.RawFormat);
                    // SaveImage stores the bytes once and records the media path under the
                    // drawing's domain.
                    string imgName = SaveImage(pct.Image, imgFormat);
                    int relationImageId = 1 + hlinks.Count;
                    hlinks.Add(new HLinkPosition(imgName));

                    #region anchor
                    // Anchor cells are capped at the book's last row and column index, or at fixed
                    // values when there is no book. Start and end points are both shifted by what
                    // GetColumnWidth and GetRowHeight return for the picture's cell.
                    // GetColumnForWidth and GetRowForHeight turn the start into a from-cell and
                    // offset. The end, less the from-cell's value, is then searched from that cell
                    // to give the to-cell and offset.
                    int maxRows = sheet.Book != null ? sheet.Book.MaxRows - 1 : 1048575;
                    int maxCols = sheet.Book != null ? sheet.Book.MaxColumns - 1 : 18277;
                    int offsetX, offsetY, width, height, extentRow, extentCol;
                    int row = pct.Row, col = pct.Column;
                    offsetX = sheet.GetColumnWidth(col);
                    offsetY = sheet.GetRowHeight(row);
                    width = pct.EndPoint.X + offsetX;
                    height = pct.EndPoint.Y + offsetY;
                    int fromCol = Math.Min(sheet.GetColumnForWidth(0, pct.StartPoint.X + offsetX, out offsetX), maxCols);
                    int fromRow = Math.Min(sheet.GetRowForHeight(0, pct.StartPoint.Y + offsetY, out offsetY), maxRows);
                    int fromOffsetX = offsetX;
                    int fromOffsetY = offsetY;
                    width = width - sheet.GetColumnWidth(fromCol);
                    height = height - sheet.GetRowHeight(fromRow);
                    int toCol = Math.Min(sheet.GetColumnForWidth(fromCol, width, out offsetX), maxCols);
                    int toRow = Math.Min(sheet.GetRowForHeight(fromRow, height, out offsetY), maxRows);
                    int toOffsetX = offsetX;
                    int toOffsetY = offsetY;
                    #endregion

                    // editAs oneCell anchors the picture by both computed cells while marking it
                    // to move, but not resize, with its cells.
                    writer.WriteStartElement("twoCellAnchor", _nsSheetDrawing);
                    writer.WriteAttributeString("editAs", "oneCell");
                    writer.WriteStartElement("from", _nsSheetDrawing);
                    writer.WriteStartElement("col", _nsSheetDrawing);
                    writer.WriteValue(fromCol.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("colOff", _nsSheetDrawing);
                    // Offsets within a cell are scaled by Coefficient, as are all positions in
                    // this part.
                    writer.WriteValue((fromOffsetX * OpenXmlWriter.Coefficient).ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("row", _nsSheetDrawing);
                    writer.WriteValue(fromRow.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("rowOff", _nsSheetDrawing);
                    writer.WriteValue((fromOffsetY * OpenXmlWriter.Coefficient).ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("to", _nsSheetDrawing);
                    writer.WriteStartElement("col", _nsSheetDrawing);
                    writer.WriteValue(toCol.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("colOff", _nsSheetDrawing);
                    writer.WriteValue((toOffsetX * OpenXmlWriter.Coefficient).ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("row", _nsSheetDrawing);
                    writer.WriteValue(toRow.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("rowOff", _nsSheetDrawing);
                    writer.WriteValue((toOffsetY * OpenXmlWriter.Coefficient).ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();

                    // pic
                    if (shape is XLPictureShape)
                    {
                        writer.WriteStartElement("pic", _nsSheetDrawing);
                        // nvPicPr
                        writer.WriteStartElement("nvPicPr", _nsSheetDrawing);
                        writer.WriteStartElement("cNvPr", _nsSheetDrawing);
                        // The non-visual id is 1024 plus the image's relation id, so pictures in
                        // one drawing get distinct ids. A picture without a name is called
                        // 'Picture N', using the same relation id.
                        writer.WriteAttributeString("id", (1024 + relationImageId).ToString());
                        if (pct.Name != string.Empty)
                        {
                            writer.WriteAttributeString("name", pct.Name);
                        }
                        else
                        {
                            writer.WriteAttributeString("name", string.Format("Picture {0}", relationImageId));
                        }
                        if (relationLinkId != -1)
                        {
                            writer.WriteStartElement("hlinkClick", _nsMainDrawing);
                            writer.WriteAttributeString("xmlns", "r", null, _nsOfficeRelationships);
                            writer.WriteAttributeString("r", "id", _nsOfficeRelationships, string.Format("rId{0}", relationLinkId.ToString()));
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteStartElement("cNvPicPr", _nsSheetDrawing);
                        writer.WriteStartElement("picLocks", _nsMainDrawing);
                        writer.WriteAttributeString("noChangeAspect", "1");
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();

                        // blipFill
                        writer.WriteStartElement("blipFill", _nsSheetDrawing);
                        writer.WriteStartElement("blip", _nsMainDrawing);
                        writer.WriteAttributeString("xmlns", "r", null, _nsOfficeRelationships);
                        writer.WriteAttributeString("r", "embed", _nsOfficeRelationships, string.Format("rId{0}", relationImageId.ToString()));
                        writer.WriteAttributeString("cstate", "print");
                        // A transparent color is written as a color change from that RGB value to
                        // itself, with alpha set to the color's alpha byte. Color.Empty means no
                        // change is written.
                        if (pct.Transparent != Color.Empty)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(pct.Transparent.R.ToString("X2"));
                            sb.Append(pct.Transparent.G.ToString("X2"));
                            sb.Append(pct.Transparent.B.ToString("X2"));
                            writer.WriteStartElement("clrChange", _nsMainDrawing);
                            writer.WriteStartElement("clrFrom", _nsMainDrawing);
                            writer.WriteStartElement("srgbClr", _nsMainDrawing);
                            writer.WriteAttributeString("val", sb.ToString());
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                            writer.WriteStartElement("clrTo", _nsMainDrawing);
                            writer.WriteStartElement("srgbClr", _nsMainDrawing);
                            writer.WriteAttributeString("val", sb.ToString());
                            writer.WriteStartElement("alpha", _nsMainDrawing);
                            writer.WriteAttributeString("val", pct.Transparent.A.ToString());
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        // Brightness and contrast of 0.5 write nothing. Other values write their
                        // percent-based property times 1000, rounded, so a BrightnessInPercents of
                        // 20 becomes bright='20000'.
                        if (pct.Brightness != 0.5f || pct.Contrast != 0.5f)
                        {
                            writer.WriteStartElement("lum", _nsMainDrawing);
                            if (pct.Brightness != 0.5f)
                            {
                                int bright = (int)Math.Round(pct.BrightnessInPercents * 1000.0f);
                                writer.WriteAttributeString("bright", bright.ToString());
                            }
                            if (pct.Contrast != 0.5f)
                            {
                                int contrast = (int)Math.Round(pct.ContrastInPercents * 1000.0f);
                                writer.WriteAttributeString("contrast", contrast.ToString());
                            }
                            writer.WriteEndElement();
                        }
                        // Black and white adds a bi-level threshold of 50000 after the grayscale
                        // effect.
                        if (pct.ViewType == XLPictureViewType.GrayScale)
                        {
                            writer.WriteStartElement("grayscl", _nsMainDrawing);
                            writer.WriteEndElement();
                        }
                        else if (pct.ViewType == XLPictureViewType.BlackAndWhite)
                        {
                            writer.WriteStartElement("grayscl", _nsMainDrawing);
                            writer.WriteEndElement();
                            writer.WriteStartElement("biLevel", _nsMainDrawing);
                            writer.WriteAttributeString("thresh", "50000");
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        // srcRect
                        writer.WriteStartElement("srcRect", _nsMainDrawing);
                        // Clip fractions are scaled by 100000, so a left clip of 0.1 is written as
                        // l='10000'. Clips of zero or less are left out.
                        if (pct._leftClip > 0.0f)
                        {
                            writer.WriteAttributeString("l", ((int)Math.Round(pct._leftClip * 100000)).ToString());
                        }
                        if (pct._topClip > 0.0f)
                        {
                            writer.WriteAttributeString("t", ((int)Math.Round(pct._topClip * 100000)).ToString());
                        }
                        if (pct._rightClip > 0.0f)
                        {
                            writer.WriteAttributeString("r", ((int)Math.Round(pct._rightClip * 100000)).ToString());
                        }
                        if (pct._bottomClip > 0.0f)
                        {
                            writer.WriteAttributeString("b", ((int)Math.Round(pct._bottomClip * 100000)).ToString());
                        }
                        writer.WriteEndElement();

                        writer.WriteStartElement("stretch", _nsMainDrawing);
                        writer.WriteStartElement("fillRect", _nsMainDrawing);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();

                        // The transform repeats the anchor: the offset is the from-cell's value
                        // plus its offset, and the extent runs to the to-cell's value plus its
                        // offset, less that start. All values are scaled by Coefficient.
                        offsetX = sheet.GetColumnWidth(fromCol) + fromOffsetX;
                        offsetY = sheet.GetRowHeight(fromRow) + fromOffsetY;
                        width = sheet.GetColumnWidth(toCol) + toOffsetX - offsetX;
                        height = sheet.GetRowHeight(toRow) + toOffsetY - offsetY;

                        // spPr
                        writer.WriteStartElement("spPr", _nsSheetDrawing);
                        writer.WriteAttributeString("bwMode", "auto");
                        writer.WriteStartElement("xfrm", _nsMainDrawing);
                        // Rotation is scaled by 60000, so 45 is written as rot='2700000'.
                        if (shape.Rotation != 0.0f)
                        {
                            writer.WriteAttributeString("rot", ((int)Math.Round(shape.Rotation * 60000)).ToString());
                        }

                        writer.WriteStartElement("off", _nsMainDrawing);
                        writer.WriteAttributeString("x", (offsetX * OpenXmlWriter.Coefficient).ToString());
                        writer.WriteAttributeString("y", (offsetY * OpenXmlWriter.Coefficient).ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("ext", _nsMainDrawing);
                        writer.WriteAttributeString("cx", (width * OpenXmlWriter.Coefficient).ToString());
                        writer.WriteAttributeString("cy", (height * OpenXmlWriter.Coefficient).ToString());
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteStartElement("prstGeom", _nsMainDrawing);
                        writer.WriteAttributeString("prst", "rect");
                        writer.WriteStartElement("avLst", _nsMainDrawing);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteStartElement("noFill", _nsMainDrawing);
                        writer.WriteEndElement();

                        // ln
                        if (pct.LineWidth > 0.0f)
                        {
                            // An outline is written only for a positive line width, scaled by
                            // Coefficient and rounded, so 2 becomes 1270. cmpd is left out for a
                            // simple line, and the fill for a transparent color.
                            writer.WriteStartElement("ln", _nsMainDrawing);
                            writer.WriteAttributeString("w", ((int)Math.Round(OpenXmlWriter.Coefficient * pct.LineWidth)).ToString());
                            if (pct.LineStyle != XLShapeLineStyleEnum.Simple)
                            {
                                writer.WriteAttributeString("cmpd", GetShapeLineText(pct.LineStyle));
                            }
                            if (pct.LineColor != Color.Transparent)
                            {
                                writer.WriteStartElement("solidFill", _nsMainDrawing);
                                writer.WriteStartElement("srgbClr", _nsMainDrawing);
                                writer.WriteAttributeString("val", XLStyle.GetHexColorShort(pct.LineColor));
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                            }
                            writer.WriteStartElement("prstDash", _nsMainDrawing);
                            writer.WriteAttributeString("val", GetShapeDashedLineText(pct.DashedLineStyle));
                            writer.WriteEndElement();
                            writer.WriteStartElement("miter", _nsMainDrawing);
                            writer.WriteAttributeString("lim", "800000");
                            writer.WriteEndElement();
                            writer.WriteStartElement("headEnd", _nsMainDrawing);
                            writer.WriteEndElement();
                            writer.WriteStartElement("tailEnd", _nsMainDrawing);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    
                    // clientData
                    writer.WriteStartElement("clientData", _nsSheetDrawing);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            return hlinks;
        }

        /// <summary>
        /// Writes relations numbered by list position, with rId1 for the first item, matching how
        /// SaveCanvas and SaveCanvasVml assigned them. Images resolve to 'image' because their
        /// media entries are already in the zip. Targets not found become external hyperlinks.
        /// </summary>
        internal void SaveCanvasRelationships(XmlWriter writer, HLinkPositionCollection hyperlinks)
        {
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("Relationships", _nsRelationships);
            for (int i = 0; i < hyperlinks.Count; i++)
            {
                string link = hyperlinks[i].HLink;
                int id = i + 1;
                string type = GetRelationType(link);
                writer.WriteStartElement("Relationship");
                writer.WriteAttributeString("Id", "rId" + id.ToString());
                writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" + type);
                writer.WriteAttributeString("Target", ConvertPath(link));
                if (type.Equals("hyperlink"))
                {
                    writer.WriteAttributeString("TargetMode", "External");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes the VML part for header and footer pictures, with no XML declaration before the
        /// root. One shapetype is defined, and each picture shape gets an image relation numbered
        /// in list order. When notes is true, the shapetype uses the text box type and no pictures
        /// are collected.
        /// </summary>
        internal HLinkPositionCollection SaveCanvasVml(XmlWriter writer, XLSheet sheet, bool notes)
        {
            writer.WriteStartElement("xml");
            writer.WriteAttributeString("xmlns", "v", null, _nsVml);
            writer.WriteAttributeString("xmlns", "o", null, _nsOffice);
            writer.WriteAttributeString("xmlns", "x", null, _nsExcel);
            writer.WriteRaw(Environment.NewLine);

            // hprint pictures
            List<object> pictures = new List<object>();
            HLinkPositionCollection hlinks = new HLinkPositionCollection();
            ShapeType type = notes ? ShapeType.TextBox : ShapeType.PictureFrame;
            int shapeId = 1;
            XLPrintSettings ps = sheet.PrintSettings;
            // Header pictures are gathered left, center, right, then footer pictures the same way,
            // skipping slots without a picture or an image. This order decides spid, z-index and
            // relation ids.
            if (!notes && ps != null)
            {
                if (ps.HeaderPictureLeft is XLPictureShape && ((XLPictureShape)ps.HeaderPictureLeft).Image != null)
                {
                    pictures.Add(ps.HeaderPictureLeft);
                }
                if (ps.HeaderPictureCenter is XLPictureShape && ((XLPictureShape)ps.HeaderPictureCenter).Image != null)
                {
                    pictures.Add(ps.HeaderPictureCenter);
                }
                if (ps.HeaderPictureRight is XLPictureShape && ((XLPictureShape)ps.HeaderPictureRight).Image != null)
                {
                    pictures.Add(ps.HeaderPictureRight);
                }
                if (ps.FooterPictureLeft is XLPictureShape && ((XLPictureShape)ps.FooterPictureLeft).Image != null)
                {
                    pictures.Add(ps.FooterPictureLeft);
                }
                if (ps.FooterPictureCenter is XLPictureShape && ((XLPictureShape)ps.FooterPictureCenter).Image != null)
                {
                    pictures.Add(ps.FooterPictureCenter);
                }
                if (ps.FooterPictureRight is XLPictureShape && ((XLPictureShape)ps.FooterPictureRight).Image != null)
                {
                    pictures.Add(ps.FooterPictureRight);
                }
            }

            writer.WriteStartElement("shapelayout", _nsOffice);
            writer.WriteAttributeString("v", "ext", _nsVml, "edit");
            writer.WriteRaw(Environment.NewLine + " ");
            writer.WriteStartElement("idmap", _nsOffice);
            writer.WriteAttributeString("v", "ext", _nsVml, "edit");
            writer.WriteAttributeString("data", "1");
            writer.WriteEndElement();
            writer.WriteRaw(Environment.NewLine);
            writer.WriteEndElement();

            // Both coordinate extents are 600 * 36 = 21600. They are used for coordsize and in the
            // formulas below.
            int cw = 600 * 36, ch = 600 * 36;
            writer.WriteStartElement("shapetype", _nsVml);
            writer.WriteAttributeString("id", "_x0000_t" + ((ushort)type).ToString());
            writer.WriteAttributeString("coordsize", string.Format("{0},{1}", cw, ch));
            // The picture-specific attributes, formulas, extrusion flag and aspect lock are
            // written only when there are pictures.
            if (pictures.Count > 0)
            {
                writer.WriteAttributeString("o", "spt", _nsOffice, 75.ToString());
                writer.WriteAttributeString("o", "preferrelative", _nsOffice, "t");
                writer.WriteAttributeString("path", "m@4@5l@4@11@9@11@9@5xe");
                writer.WriteAttributeString("filled", "f");
                writer.WriteAttributeString("stroked", "f");
            }
            writer.WriteRaw(Environment.NewLine + " ");
            writer.WriteStartElement("stroke", _nsVml);
            writer.WriteAttributeString("joinstyle", "miter");
            writer.WriteEndElement();
            writer.WriteRaw(Environment.NewLine + " ");
            if (pictures.Count > 0)
            {
                writer.WriteStartElement("formulas", _nsVml);
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "if lineDrawn pixelLineWidth 0");
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum @0 1 0");
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum 0 0 @1");
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "prod @2 1 2");
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @3 {0} pixelWidth", cw));
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @3 {0} pixelHeight", ch));
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum @0 0 1");
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "prod @6 1 2");
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @7 {0} pixelWidth", cw));
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("sum @8 {0} 0", cw));
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @7 {0} pixelHeight", ch));
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("sum @10 {0} 0", ch));
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + "  ");
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine + " ");
            }
            writer.WriteStartElement("path", _nsVml);
            if (pictures.Count > 0)
            {
                writer.WriteAttributeString("o", "extrusionok", _nsOffice, "f");
            }
            writer.WriteAttributeString("gradientshapeok", "t");
            writer.WriteAttributeString("o", "connecttype", _nsOffice, "rect");
            writer.WriteEndElement();
            writer.WriteRaw(Environment.NewLine + " ");
            if (pictures.Count > 0)
            {
                writer.WriteStartElement("lock", _nsOffice);
                writer.WriteAttributeString("v", "ext", _nsVml, "edit");
                writer.WriteAttributeString("aspectratio", "t");
                writer.WriteEndElement();
                writer.WriteRaw(Environment.NewLine);
            }
            writer.WriteEndElement();

            if (pictures.Count > 0)
            {
                int count = 0;
                foreach (XLPictureShape shape in pictures)
                {
                    Rectangle rc = shape.Rectangle;
                    // Rectangle sizes are divided by 20 and written in points, so a width of 1440
                    // becomes 72pt.
                    string width = (rc.Width / 20f).ToString(CultureInfo.InvariantCulture);
                    string height = (rc.Height / 20f).ToString(CultureInfo.InvariantCulture);
                    writer.WriteStartElement("shape", _nsVml);
                    writer.WriteAttributeString("id", shape.Name.ToString());
                    // spid numbers start at 1025 for the first picture and rise by one per
                    // picture; z-index follows the same order starting from 1.
                    writer.WriteAttributeString("o", "spid", _nsOffice, "_x0000_s" + (1024 + shapeId + count).ToString());
                    writer.WriteAttributeString("type", "#_x0000_t" + ((ushort)shape.ShapeType).ToString());
                    writer.WriteStartAttribute("style");
                    writer.WriteRaw(string.Format("position:absolute;margin-left:0;margin-top:0;width:{0}pt;height:{1}pt;", width, height));
                    writer.WriteRaw(Environment.NewLine + " ");
                    writer.WriteRaw(string.Format("z-index:{0}", count + 1));
                    writer.WriteEndAttribute();
                    // The stroke weight is the line width divided by 20, in points, and the stroke
                    // color is written as color text.
                    if (shape.LineWidth > 0f)
                    {
                        string wd = (shape.LineWidth / 20.0f).ToString(CultureInfo.InvariantCulture);
                        writer.WriteAttributeString("stroked", "t");
                        writer.WriteAttributeString("strokecolor", XLStyle.GetColorToText(shape.LineColor));
                        writer.WriteAttributeString("strokeweight", string.Format("{0}pt", wd));
                    }
                    writer.WriteRaw(Environment.NewLine + " ");
                    ImageFormat imgFormat = OpenXmlWriter.GetBaseImageFormat(shape.Image.RawFormat);
                    string imgName = SaveImage(shape.Image, imgFormat);
                    // The image relation id is the picture's position in hlinks plus one, written
                    // as o:relid.
                    int imgId = 1 + hlinks.Count;
                    hlinks.Add(new HLinkPosition(imgName));
                    writer.WriteStartElement("imagedata", _nsVml);
                    writer.WriteAttributeString("o", "relid", _nsOffice, string.Format("rId{0}", imgId));
                    writer.WriteAttributeString("o", "title", _nsOffice, shape.FileName);
                    writer.WriteEndElement();
                    writer.WriteRaw(Environment.NewLine + " ");
                    writer.WriteStartElement("lock", _nsOffice);
                    writer.WriteAttributeString("v", "ext", _nsVml, "edit");
                    writer.WriteAttributeString("rotation", "t");
                    writer.WriteEndElement();
                    writer.WriteRaw(Environment.NewLine + " ");
                    writer.WriteEndElement();
                    count++;
                }
            }
            writer.WriteEndElement();
            return hlinks;
        }
        
        /// <summary>
        /// Writes sharedStrings.xml in table order, so the indexes written by SaveCellValue stay
        /// valid. count is the table's total number of uses and uniqueCount its number of entries.
        /// Strings longer than 32767 characters are cut to that length, and control characters are
        /// escaped.
        /// </summary>
        private void SaveSharedStringTable(XmlWriter writer)
        {
            SharedStringTable sst = _book._sst;
            writer.WriteStartDocument(true);
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("sst", _nsMain);
            writer.WriteAttributeString("count", sst._total.ToString());
            writer.WriteAttributeString("uniqueCount", sst.Count.ToString());
            for (int i = 0; i < sst.Count; i++)
            {
                string value = sst[i];
                writer.WriteStartElement("si");
                if (value.Length > 32767)
                {
                    value = value.Substring(0, 32767);
                }
                this.WriteText(writer, value, "t", true);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes text without escaping; control characters other than CR and LF become spaces.
        /// </summary>
        private void WriteText(XmlWriter writer, string text, string tag)
        {
            WriteText(writer, text, tag, false);
        }
        
        /// <summary>
        /// Writes text as an element. Characters below space, other than CR and LF, become _xHHHH_
        /// escapes when escapes is set, so a tab becomes _x0009_; otherwise they become spaces.
        /// Leading or trailing whitespace adds xml:space='preserve'.
        /// </summary>
        private void WriteText(XmlWriter writer, string text, string tag, bool escapes)
        {
            bool ch = false;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c < ' ' && c != '\r' && c != '\n')
                {
                    if (escapes)
                    {
                        sb.Append("_x").Append(((int)c).ToString("X4")).Append('_');
                    }
                    else
                    {
                        sb.Append(' ');
                    }
                    ch = true;
                }
                else
                {
                    sb.Append(c);
                }
            }

            if (ch)
            {
                text = sb.ToString();
            }

            if (text.Length > 0)
            {
                // A text made entirely of pairs, each a character at or above 0xA000 followed by
                // '?', is rewritten pair by pair to the fixed character in the code plus '?'. The
                // half-'?' count test only decides whether the scan runs, and any other text
                // passes unchanged.
                string nm = text.Replace("?", string.Empty);
                if (text.Length == nm.Length * 2)
                {
                    sb = new StringBuilder();
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (i + 1 < text.Length && text[i] >= 0xA000 && text[i + 1] == '?')
                        {
                            sb.Append('�').Append('?');
                        }
                    }
                    if (text.Length == sb.Length)
                    {
                        text = sb.ToString();
                    }
                }
            }

            writer.WriteStartElement(tag);
            if (text.Length > 0)
            {
                if (char.IsWhiteSpace(text, 0) || char.IsWhiteSpace(text, text.Length - 1))
                {
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                }
            }
            writer.WriteString(text);
            writer.WriteEndElement();
        }

        #region color
        /// <summary>
        /// Colors are compared on red, green and blue only; alpha is ignored.
        /// </summary>
        internal static bool IsEqual(Color clr1, Color clr2)
        {
            return clr1.R == clr2.R && clr1.G == clr2.G && clr1.B == clr2.B;
        }

        internal static bool IsEqual(Color clr, byte r, byte g, byte b)
        {
            return clr.R == r && clr.G == g && clr.B == b;
        }

        /// <summary>
        /// The default form allows theme colors, indexed colors and auto.
        /// </summary>
        internal void WriteColor(XmlWriter writer, string name, Color clr)
        {
            WriteColor(writer, name, clr, false);
        }

        internal void WriteColor(XmlWriter writer, string name, Color clr, bool onlyRgb)
        {
            WriteColor(writer, name, clr, onlyRgb, true);
        }

        /// <summary>
        /// Writes a color element in one of four forms, chosen from the book's palette index. With
        /// onlyRgb, index 64 with a matching palette color becomes auto, and everything else rgb.
        /// Otherwise a theme color is preferred unless the index is 64, 65, 80 or 0x7fff or
        /// useTheme is false. Failing that, index 0x7fff with a matching color gives auto, a match
        /// in the book's or XLStyle's palette gives indexed, and anything else gives rgb.
        /// </summary>
        internal void WriteColor(XmlWriter writer, string name, Color clr, bool onlyRgb, bool useTheme)
        {
            writer.WriteStartElement(name);
            int idx = _book.IndexFromColor(clr); 
            if (onlyRgb)
            {
                if (idx == 64 && IsEqual(clr, _book.ColorFromIndex(idx)))
                {
                    writer.WriteAttributeString("auto", "1");
                }
                else
                {
                    writer.WriteAttributeString("rgb", XLStyle.GetHexColor(clr));
                }
            }
            else
            {
                double tint;
                int theme;
                if (idx != 64 && idx != 65 && idx != 80 && idx != 0x7fff && useTheme &&
                    _book.IsThemeColor(clr, out theme, out tint))
                {
                    writer.WriteAttributeString("theme", theme.ToString());
                    if (tint != 0)
                    {
                        // A tint is written only when it is nonzero, in the invariant culture.
                        writer.WriteAttributeString("tint", tint.ToString(CultureInfo.InvariantCulture));
                    }
                }
                else if (idx == 0x7fff
                    && IsEqual(clr, _book.ColorFromIndex(idx)))
                {
                    writer.WriteAttributeString("auto", "1");
                }
                else if (IsEqual(clr, _book.ColorFromIndex(idx)) || IsEqual(clr, XLStyle.ColorFromIndex(idx)))
                {
                    writer.WriteAttributeString("indexed", idx.ToString());
                }
                else
                {
                    writer.WriteAttributeString("rgb", XLStyle.GetHexColor(clr));
                }
            }
            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Writes a font element for the styles part, without the run-properties names.
        /// </summary>
        internal void WriteFont(XmlWriter writer, XLFont xlf)
        {
            WriteFont(writer, xlf, false);
        }

        /// <summary>
        /// Writes a font element, or run properties with rPr and rFont names when sst is set.
        /// Superscript or subscript adds vertAlign; bold, italic and strikeout add empty flag
        /// elements; size, name, family, charset and scheme follow.
        /// </summary>
        private void WriteFont(XmlWriter writer, XLFont xlf, bool sst)
        {
            writer.WriteStartElement(sst ? "rPr" : "font");
            if (xlf.Script != XLFontScript.Normal)
            {
                writer.WriteStartElement("vertAlign");
                writer.WriteAttributeString("val", xlf.Script == XLFontScript.Superscript ? "superscript" : "subscript");
                writer.WriteEndElement();
            }
            if (xlf.Bold)
            {
                writer.WriteElementString("b", "");
            }
            if (xlf.Italic)
            {
                writer.WriteElementString("i", "");
            }
            // A single underline writes a bare u element. Double and accounting styles add a val.
            // None and any other value write no u.
            string underline = null;
            switch (xlf.Underline)
            {
                case XLUnderlineStyle.Double:
                    underline = "double";
                    break;
                case XLUnderlineStyle.DoubleAccounting:
                    underline = "doubleAccounting";
                    break;
                case XLUnderlineStyle.SingleAccounting:
                    underline = "singleAccounting";
                    break;
                case XLUnderlineStyle.Single:
                    underline = string.Empty;
                    break;
            }
            if (underline != null)
            {
                writer.WriteStartElement("u");
                if (underline.Length > 0)
                {
                    writer.WriteAttributeString("val", underline);
                }
                writer.WriteEndElement();
            }
            if (xlf.Strikeout)
            {
                writer.WriteElementString("strike", "");
            }
            writer.WriteStartElement("sz");
            writer.WriteAttributeString("val", xlf.FontSize.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
            // A fully transparent color and opaque black are both left out; any other color goes
            // through WriteColor.
            Color clr = xlf.Color;
            if (clr.A != 0)
            {
                if (!(clr.A == 0xff && clr.R == 0 && clr.G == 0 && clr.B == 0))
                    WriteColor(writer, "color", xlf.Color);
            }
            writer.WriteStartElement(sst ? "rFont" : "name");
            writer.WriteAttributeString("val", xlf.FontName);
            writer.WriteEndElement();
            if (xlf.FontFamily > 0)
            {
                writer.WriteStartElement("family");
                writer.WriteAttributeString("val", xlf.FontFamily.ToString());
                writer.WriteEndElement();
            }
            if (xlf.CharSet > 1)
            {
                writer.WriteStartElement("charset");
                writer.WriteAttributeString("val", xlf.CharSet.ToString());
                writer.WriteEndElement();
            }
            if (!string.IsNullOrEmpty(xlf.Scheme))
            {
                writer.WriteStartElement("scheme");
                writer.WriteAttributeString("val", xlf.Scheme);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a cell's type attribute and value from its object value. Strings become
        /// shared-string indexes; integers and dates become plain numbers; other numbers become
        /// invariant-culture numbers; booleans become 1 or 0 with type b; exceptions and non-finite
        /// numbers become error values. An empty string or a type not listed writes nothing,
        /// leaving only the cell's reference and style.
        /// </summary>
        private void SaveCellValue(XmlWriter writer, object value, BiffFormula formula)
        {
            string val = string.Empty;
            string type = string.Empty;

            if (value is string || value is StringBuilder)
            {
                if (value.ToString().Length > 0)
                {
                    // The index written is what IndexOf returns for the string in the shared
                    // table, which SaveSharedStringTable writes later in the same order.
                    val = _book._sst.IndexOf(value.ToString()).ToString();
                    type = "s";
                }
            }
            else if (value is byte || value is sbyte || value is short || value is ushort
                || value is int || value is uint || value is long || value is ulong)
            {
                val = value.ToString();
            }
            else if (value is float || value is double || value is decimal)
            {       // decimal value support
                // A float is routed through decimal when its magnitude fits, which keeps its short
                // decimal form: 0.1f is written as 0.1 rather than 0.100000001490116. Doubles,
                // decimals, NaN and infinities convert directly.
                double dbl = (value is float && Math.Abs((float)value) < (double)decimal.MaxValue) ? Convert.ToDouble(Convert.ToDecimal(value)) : Convert.ToDouble(value);
                // Non-finite values become error cells: NaN is written as #N/A, and either
                // infinity as #DIV/0!.
                if (double.IsNaN(dbl))
                {
                    val = "#N/A";
                    type = "e";
                }
                else if (double.IsInfinity(dbl))
                {
                    val = "#DIV/0!";
                    type = "e";
                }
                else
                {
                    val = dbl.ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (value is bool)
            {
                val = ((bool)value) ? "1" : "0";
                type = "b";
            }
            else if (value is DateTime)
            {
                // Dates are written as the serial number returned by XLCell.ToExcelDate, with no
                // type attribute.
                val = XLCell.ToExcelDate((DateTime)value).ToString(CultureInfo.InvariantCulture);
            }
            else if (value is Exception)
            {
                val = "#N/A";
                type = "e";
            }

            // Nothing is written when there is no formula, value or type. The v element always
            // follows any f element.
            if (formula != null || val != string.Empty || type != string.Empty)
            {
                if (type != string.Empty)
                {
                    writer.WriteAttributeString("t", type);
                }
                if (formula != null && !string.IsNullOrEmpty(formula.Text))
                {
                    writer.WriteStartElement("f");
                    writer.WriteValue(formula.Text);
                    writer.WriteEndElement();
                }
                WriteText(writer, val, "v", true);
            }
        }
        
        /// <summary>
        /// Chooses the media extension from the image's own raw format.
        /// </summary>
        private static string GetImageExt(Image img)
        {
            return GetImageExt(img.RawFormat);
        }
        
        /// <summary>
        /// Normalizes the format first. A memory bitmap is saved as PNG and gets 'png', JPEG gets
        /// 'jpeg' and TIFF gets 'tif'. An unrecognized format throws ArgumentException.
        /// </summary>
        private static string GetImageExt(ImageFormat imgFormat)
        {
            imgFormat = OpenXmlWriter.GetBaseImageFormat(imgFormat);
            if (imgFormat == ImageFormat.Icon)
            {
                return "ico";
            }
            else if (imgFormat == ImageFormat.MemoryBmp)
            {
                return "png";
            }
            else if (imgFormat == ImageFormat.Png)
            {
                return "png";
            }
            else if (imgFormat == ImageFormat.Gif)
            {
                return "gif";
            }
            else if (imgFormat == ImageFormat.Jpeg)
            {
                return "jpeg";
            }
            else if (imgFormat == ImageFormat.Emf)
            {
                return "emf";
            }
            else if (imgFormat == ImageFormat.Wmf)
            {
                return "wmf";
            }
            else if (imgFormat == ImageFormat.Tiff)
            {
                return "tif";
            }
            else if (imgFormat == ImageFormat.Bmp)
            {
                return "bmp";
            }
            throw new ArgumentException();
        }
        
        /// <summary>
        /// Normalizes a format by reference or by Guid, so a format object whose Guid equals a
        /// standard one maps to the standard instance that the == checks elsewhere compare against.
        /// Icons map to PNG. An unknown format is returned unchanged.
        /// </summary>
        private static ImageFormat GetBaseImageFormat(ImageFormat format)
        {
            if (format == ImageFormat.Emf || format.Guid.Equals(ImageFormat.Emf.Guid))
            {
                return ImageFormat.Emf;
            }
            if (format == ImageFormat.Wmf || format.Guid.Equals(ImageFormat.Wmf.Guid))
            {
                return ImageFormat.Wmf;
            }
            if (format == ImageFormat.Jpeg || format.Guid.Equals(ImageFormat.Jpeg.Guid))
            {
                return ImageFormat.Jpeg;
            }
            if (format == ImageFormat.Png || format.Guid.Equals(ImageFormat.Png.Guid))
            {
                return ImageFormat.Png;
            }
            if (format == ImageFormat.Gif || format.Guid.Equals(ImageFormat.Gif.Guid))
            {
                return ImageFormat.Gif;
            }
            if (format == ImageFormat.Bmp || format.Guid.Equals(ImageFormat.Bmp.Guid))
            {
                return ImageFormat.Bmp;
            }
            if (format == ImageFormat.Tiff || format.Guid.Equals(ImageFormat.Tiff.Guid))
            {
                return ImageFormat.Tiff;
            }
            if (format == ImageFormat.MemoryBmp || format.Guid.Equals(ImageFormat.MemoryBmp.Guid))
            {
                return ImageFormat.MemoryBmp;
            }
            if (format == ImageFormat.Icon || format.Guid.Equals(ImageFormat.Icon.Guid))
            {
                return ImageFormat.Png;
            }
            return format;
        }
        #endregion

        #region public static methods
        /// <summary>
        /// Returns image bytes in the requested format. EMF and WMF go through
        /// OpaqueCreator.MetafileToBuffer, a memory bitmap is saved as PNG, and anything else is
        /// saved with Image.Save into a memory stream.
        /// </summary>
        internal static byte[] ImageToBuffer(Image img, ImageFormat imgFormat)
        {
            if (imgFormat == ImageFormat.Emf || imgFormat == ImageFormat.Wmf)
            {
                return OpaqueCreator.MetafileToBuffer(img as Metafile);
            }

            using (MemoryStream ms = new MemoryStream())
            {
                if (imgFormat.Guid.Equals(ImageFormat.MemoryBmp.Guid))
                {
                    imgFormat = ImageFormat.Png;
                }
                img.Save(ms, imgFormat);
                ms.ToArray();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Re-records a metafile as an EMF-only metafile in memory. A 1x1 bitmap supplies the
        /// device context for the new metafile, and the source is drawn at the origin at its pixel
        /// size. The recording Graphics is disposed before the context is released and the stream
        /// is read.
        /// </summary>
        internal static byte[] MetafileToBuffer(Metafile mf)
        {
            byte[] buffer;
            using (MemoryStream ms = new MemoryStream())
            {
                using (Bitmap bmp = new Bitmap(1, 1))
                {
                    using (Graphics graph = Graphics.FromImage(bmp))
                    {
                        IntPtr hdc = graph.GetHdc();
                        RectangleF rect = new RectangleF(0f, 0f, mf.Width, mf.Height);
                        using (Graphics graph2 = Graphics.FromImage(new Metafile(ms, hdc, rect, MetafileFrameUnit.Pixel, EmfType.EmfOnly)))
                        {
                            graph2.DrawImage(mf, 0f, 0f);
                        }
                        graph.ReleaseHdc(hdc);
                        ms.Flush();
                    }
                }
                buffer = ms.ToArray();
            }
            return buffer;
        }
        #endregion

        #region classes
        /// <summary>
        /// A target plus a rectangular block of cells starting at Row and Column and spanning Rows
        /// by Columns, both starting at 1. Blocks for the same target are chained through Next, and
        /// only the head is held in the collection. Part targets such as drawings and images keep
        /// the default row and column 0.
        /// </summary>
        internal class HLinkPosition
        {
            internal readonly string HLink;
            internal readonly int Row;
            internal readonly int Column;
            internal HLinkPosition(string hlink, int row = 0, int col = 0)
            {
                HLink = hlink;
                Row = row;
                Column = col;
                this.Rows = 1;
                this.Columns = 1;
            }

            internal int Rows { get; set; }
            internal int Columns { get; set; }
            internal HLinkPosition Next { get; set; }
            internal int Id { get; private set; }
            /// <summary>
            /// Assigns an id relative to the items in the collection. The requested id is kept only
            /// when the collection is empty or every item already has exactly that id. Otherwise
            /// the id becomes one above the largest present, or, with first, the smallest positive
            /// id that no item has; the scan restarts each time the candidate is found. Ids 1, 2
            /// and 4 give 5 normally and 3 with first.
            /// </summary>
            internal void SetId(HLinkPositionCollection hyperlinks, int id = -1, bool first = false)
            {
                int max = 0;
                int nfi = 1;
                for (int i = 0; i < hyperlinks.Count; i++)
                {
                    int curId = hyperlinks[i].Id;
                    if (id != curId)
                    {
                        id = -1;
                    }
                    if (first && nfi == curId)
                    {
                        nfi++;
                        i = -1;
                    }
                    max = Math.Max(max, curId);
                }
                if (id < 0)
                {
                    if (first)
                    {
                        id = nfi;
                    }
                    else
                    {
                        id = 1 + max;
                    }
                }
                this.Id = id;
            }
        }

        /// <summary>
        /// Holds at most 65530 items. Inserts beyond that are silently ignored, so callers check
        /// indexes against Count.
        /// </summary>
        internal class HLinkPositionCollection : System.Collections.ObjectModel.Collection<HLinkPosition>
        {
            protected override void InsertItem(int index, HLinkPosition item)
            {
                if (this.Count >= 65530)
                {
                    return;
                }
                base.InsertItem(index, item);
            }
        }

        /// <summary>
        /// A position with an inclusive range from Minimum to Maximum. For column runs it is the
        /// run's first column and its last; for rows it is the row index and its column span.
        /// </summary>
        internal class Extreme
        {
            internal int Minimum { get; set; }
            internal int Maximum { get; set; }
            internal int Position { get; private set; }
            internal Extreme(int pos, int min, int max)
            {
                this.Position = pos;
                this.Minimum = min;
                this.Maximum = max;
            }
        }

        /// <summary>
        /// Collects a sheet's extents, page breaks and rows before saving. The constructor starts
        /// the minimums at the row and column counts and the maximums at 0, so every recorded cell
        /// can lower or raise them.
        /// </summary>
        internal class Prepare
        {
            internal int MinRow { get; set; }
            internal int MaxRow { get; set; }
            internal int MinCol { get; set; }
            internal int MaxCol { get; set; }
            internal List<int> RowBreaks { get; private set; }
            internal List<int> ColBreaks { get; private set; }
            internal List<OpenXmlWriter.Extreme> Extrimes { get; private set; }
            internal Prepare(XLSheet sheet)
            {
                this.MaxRow = 0;
                this.MaxCol = 0;
                this.MinRow = sheet.Rows.Count;
                this.MinCol = sheet.Columns.Count;
                this.RowBreaks = new List<int>();
                this.ColBreaks = new List<int>();
                this.Extrimes = new List<Extreme>();
            }

            /// <summary>
            /// Clamps a minimum above its maximum down to that maximum. A sheet with nothing
            /// recorded therefore reports the single cell A1.
            /// </summary>
            internal void Done()
            {
                if (this.MinRow > this.MaxRow)
                {
                    this.MinRow = this.MaxRow;
                }
                if (this.MinCol > this.MaxCol)
                {
                    this.MinCol = this.MaxCol;
                }
            }
        }
        
        /// <summary>
        /// Supplies part streams: temporary files when the book's UseTempStorage is set, memory
        /// streams otherwise. Temporary file names are remembered and deleted on Dispose, ignoring
        /// delete failures. Save disposes each stream before that happens.
        /// </summary>
        internal class Storage : IDisposable
        {
            private BelbeNix _book;
            private List<string> _files;
            internal Storage(BelbeNix book)
            {
                this._book = book;
                if (this._book.UseTempStorage)
                {
                    this._files = new List<string>();
                }
            }

            void IDisposable.Dispose()
            {
                if (this._files != null)
                {
                    foreach (string file in this._files)
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        {
                        }
                    }
                    this._files.Clear();
                    this._files = null;
                }
            }

            public Stream CreateStream()
            {
                if (this._book.UseTempStorage)
                {
                    // Path.GetTempFileName creates an empty file. It is reopened with
                    // FileMode.Create and recorded for deletion.
                    string file = Path.GetTempFileName();
                    this._files.Add(file);
                    return new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                }
                return new MemoryStream();
            }
        }
        #endregion
	}
}
