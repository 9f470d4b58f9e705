using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using C1.FenleVel.Export.Xls;

namespace C1.FenleVel.Export
{
    /// <summary>
    /// Exports a document to an Excel workbook: each page image is laid out by
    /// <see cref="XlsMetaBook"/> into cells (text, tables, merged cells, styles and images)
    /// and the book is saved as .xls or, with <see cref="ComplexExporter.OpenXmlDocument"/>, as .xlsx.
    /// </summary>
    public class XlsExporter : ComplexExporter
    {
        private XlsBookContentEnum _bookContent = XlsBookContentEnum.Auto;
        private float _fontScaling = -1;
        private int _tolerance = 4;
        private bool _pagePerSheet = true;
        private XlsMetaBook _metaBook;

        /// <summary>
        /// Gets or sets the type of content (text, table or detected) the pages are laid out as.
        /// </summary>
        public XlsBookContentEnum BookContent
        {
            get { return _bookContent; }
            set { _bookContent = value; }
        }

        /// <summary>
        /// Gets or sets the change of font sizes, in points (from -3.5 to 2.5).
        /// </summary>
        public float FontScaling
        {
            get { return _fontScaling; }
            set { _fontScaling = value; }
        }

        /// <summary>
        /// Gets or sets the tolerance (0 to 10) used when grouping page content into rows and columns.
        /// </summary>
        public int Tolerance
        {
            get { return _tolerance; }
            set { _tolerance = value; }
        }

        /// <summary>
        /// Gets or sets whether each page goes to a sheet of its own.
        /// </summary>
        public bool PagePerSheet
        {
            get { return _pagePerSheet; }
            set { _pagePerSheet = value; }
        }

        internal override UnitTypeEnum UnitType
        {
            get { return UnitTypeEnum.Point; }
        }

        /// <summary>
        /// Lays a page out on the workbook (a new sheet per page, or below the previous page).
        /// </summary>
        protected override void ProcessPage(Metafile pageImage, C1MetafileInfo metafileInfo, int pageNo, bool firstPage)
        {
            if (!firstPage)
            {
                // with a sheet per page, the page collected so far is written to its sheet first
                if (_metaBook.OnePagePerSheet)
                    _metaBook.Create();
                _metaBook.PageBreak();
            }
            _metaBook.PageSize = XlsMetaBook.GetImageSizeInPoints(pageImage);
            _metaBook.DrawMetafile(pageImage, _metaBook.ClientRectangle, pageImage.GetMetafileHeader().Type != MetafileType.Emf);
        }

        /// <summary>
        /// Called for each record while a page is laid out: the document's link comments (the
        /// start of a link, 0x88880002, with its tag, and its end, 0x88880003) give the cells drawn
        /// between them the link as hyperlink. Other records go on to the converter.
        /// </summary>
        private static bool XlsCallback(XlsMetaBook book, XlsMetafileConverter meta, EmfPlusRecordType recordType, int flags, BinaryReader br)
        {
            if (recordType != EmfPlusRecordType.EmfGdiComment)
                return false;
            br.ReadInt32(); // size of the comment
            switch (br.ReadUInt32())
            {
                case 0x88880002:
                    br.ReadBytes(16); // the link's area
                    C1Hyperlink link = HyperlinksHelper.CreateHyperlinkFromBeginTag(Encoding.Unicode.GetString(br.ReadBytes(br.ReadInt32() * 2)));
                    book.Hyperlink = link != null ? link.PdfURL : null;
                    return true;
                case 0x88880003:
                    book.Hyperlink = null;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Exports the document pages and saves the workbook.
        /// </summary>
        protected override void InternalExport()
        {
            _metaBook = new XlsMetaBook();
            try
            {
                _metaBook._customCallback = XlsCallback;
                _metaBook.BookContent = _bookContent;
                _metaBook.FontScale = _fontScaling;
                _metaBook.Tolerance = _tolerance;
                _metaBook.OnePagePerSheet = this.Paginated && _pagePerSheet;
                if (this.DocumentInfo != null && !string.IsNullOrEmpty(this.DocumentInfo.Author))
                    _metaBook.Author = this.DocumentInfo.Author;

                EnumeratePages();
                _metaBook.Create();

                // the book is saved by file name, whose extension selects .xls or .xlsx
                string ext = this.OpenXmlDocument ? ".xlsx" : ".xls";
                if (this.OutputStream != null)
                {
                    string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
                    try
                    {
                        _metaBook.Save(temp);
                        using (FileStream fs = File.OpenRead(temp))
                            fs.CopyTo(this.OutputStream);
                    }
                    finally
                    {
                        File.Delete(temp);
                    }
                }
                else
                {
                    string fileName = this.OutputFileName;
                    if (!string.Equals(Path.GetExtension(fileName), ext, StringComparison.OrdinalIgnoreCase))
                        fileName = Path.ChangeExtension(fileName, ext);
                    OutputFiles.Add(fileName);
                    _metaBook.Save(fileName);
                }
            }
            finally
            {
                _metaBook = null;
            }
        }

        /// <summary>
        /// Copies properties of this exporter to the options form.
        /// </summary>
        protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
        {
            base.CopyPropertiesToOptionsForm(f);
            XlsOptionsForm form = (XlsOptionsForm)f;
            form.BookContent = this.BookContent;
            form.FontScaling = this.FontScaling;
            form.Tolerance = this.Tolerance;
            form.PagePerSheet = this.PagePerSheet;
        }

        /// <summary>
        /// Copies properties from the options form to this exporter.
        /// </summary>
        protected override void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
        {
            base.CopyPropertiesFromOptionsForm(f);
            XlsOptionsForm form = (XlsOptionsForm)f;
            this.BookContent = form.BookContent;
            this.FontScaling = form.FontScaling;
            this.Tolerance = form.Tolerance;
            this.PagePerSheet = form.PagePerSheet;
        }

        /// <summary>
        /// Gets the <see cref="XlsExportProvider"/> (or <see cref="XlsxExportProvider"/>) of this exporter.
        /// </summary>
        public override ExportProvider ExportProvider
        {
            get { return this.OpenXmlDocument ? ExportProviders.XlsxExportProvider : ExportProviders.XlsExportProvider; }
        }

        #region statics

        /// <summary>
        /// Brings the text of a page field to the invariant form the value patterns of
        /// <see cref="XlsMetaBook"/> expect: a number without group separators and with "." as the
        /// decimal separator, a date as M/d/yyyy (with H:mm:ss when it has a time).
        /// </summary>
        internal static string ToText(string text, Type type)
        {
            if (text == null)
                return string.Empty;
            text = text.Trim();
            if (type == typeof(DateTime))
            {
                DateTime dt;
                if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                    return dt.ToString(dt.TimeOfDay == TimeSpan.Zero ? "M/d/yyyy" : "M/d/yyyy H:mm:ss", CultureInfo.InvariantCulture);
                return text;
            }
            NumberFormatInfo nfi = NumberFormatInfo.CurrentInfo;
            string group = type == typeof(decimal) ? nfi.CurrencyGroupSeparator : nfi.NumberGroupSeparator;
            if (group.Length > 0 && group != nfi.NumberDecimalSeparator)
                text = text.Replace(group, string.Empty);
            if (nfi.NumberDecimalSeparator != NumberFormatInfo.InvariantInfo.NumberDecimalSeparator)
                text = text.Replace(nfi.NumberDecimalSeparator, NumberFormatInfo.InvariantInfo.NumberDecimalSeparator);
            return text;
        }

        /// <summary>
        /// Gets an Excel number format showing values as currency the way <paramref name="nfi"/> does.
        /// </summary>
        internal static string GetCurrencyFormat(NumberFormatInfo nfi)
        {
            string number = "#,##0" + (nfi.CurrencyDecimalDigits > 0 ? "." + new string('0', nfi.CurrencyDecimalDigits) : string.Empty);
            string symbol = "\"" + nfi.CurrencySymbol + "\"";
            // CurrencyPositivePattern: 0 $n, 1 n$, 2 $ n, 3 n $
            string positive;
            switch (nfi.CurrencyPositivePattern)
            {
                case 1: positive = number + symbol; break;
                case 2: positive = symbol + " " + number; break;
                case 3: positive = number + " " + symbol; break;
                default: positive = symbol + number; break;
            }
            // patterns 0, 4, 14 and 15 show negative values in parentheses
            int neg = nfi.CurrencyNegativePattern;
            string negative = (neg == 0 || neg == 4 || neg == 14 || neg == 15) ? "(" + positive + ")" : "-" + positive;
            return positive + ";" + negative;
        }

        #endregion
    }
}
