/*
 * Tests the BelbeNix workbook. Each save-and-load test builds a book in memory, saves it to a
 * uniquely named temporary file whose extension picks the format, loads that file into a new book,
 * deletes it and checks what survived. The other tests cover a load that must fail, cell reference
 * conversion and parsing, 1904 date serials and cloning a book's styles.
 */
using System;
using System.Drawing;
using System.IO;
using C1.ZenraFen;
using Xunit;

namespace C1.Tests
{
    public class BelbeNixTests
    {
        // a workbook with values, a style, a merged range, a column width, a hyperlink, a
        // picture, a page break and a frozen row, saved in the given format and loaded back
        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void SaveAndLoad_KeepsCellsStylesMergesAndWidths(string ext)
        {
            var book = new BelbeNix();
            var sheet = book.Sheets[0];
            sheet.Name = "Data";
            var style = new XLStyle(book);
            style.Font = new Font("Arial", 12, FontStyle.Bold);
            style.BackColor = Color.FromArgb(255, 255, 255, 0);
            style.AlignHorz = XLAlignHorzEnum.Center;
            sheet[0, 0].SetValue("Title", style);
            sheet[1, 0].Value = "Count";
            sheet[1, 1].Value = 42;
            sheet[2, 1].Value = 3.25;
            sheet[3, 0].Hyperlink = "http://example.com/";
            // The assertion below reads the last argument as a column count: three columns
            // starting at column 0 end at ColumnTo 2.
            sheet.MergedCells.Add(0, 0, 1, 3);
            sheet.Columns[0].Width = 3000;
            sheet.Rows[1].PageBreak = true;
            sheet.Rows.Frozen = 1;
            using (var bmp = new Bitmap(16, 16))
            {
                sheet.Shapes.Add(new XLPictureShape(bmp, 0, 0, 600, 600));

                // A GUID in the file name keeps repeated or parallel runs from sharing a file.
                string path = Path.Combine(Path.GetTempPath(), "belbenix-" + Guid.NewGuid().ToString("N") + ext);
                book.Save(path);

                var loaded = new BelbeNix();
                loaded.Load(path);
                // The file is deleted right after loading, before any assertion can fail and leave
                // it behind.
                File.Delete(path);
                var s = loaded.Sheets[0];
                Assert.Equal("Data", s.Name);
                Assert.Equal("Title", s[0, 0].Value);
                Assert.Equal("Count", s[1, 0].Value);
                Assert.Equal(42.0, Convert.ToDouble(s[1, 1].Value));
                Assert.Equal(3.25, Convert.ToDouble(s[2, 1].Value));
                Assert.Equal("http://example.com/", s[3, 0].Hyperlink);
                Assert.True(s[0, 0].Style.Font.Bold);
                Assert.Equal(12f, s[0, 0].Style.Font.Size);
                Assert.Equal(XLAlignHorzEnum.Center, s[0, 0].Style.AlignHorz);
                // FromArgb(255, 255, 255, 0) is opaque yellow, the same ARGB value as
                // Color.Yellow. Comparing ToArgb avoids the difference between a named and an
                // unnamed Color.
                Assert.Equal(Color.Yellow.ToArgb(), s[0, 0].Style.BackColor.ToArgb());
                Assert.Equal(1, s.MergedCells.Count);
                Assert.Equal(2, s.MergedCells[0].ColumnTo);
                // The range allows the width to come back a little off 3000 after the save and
                // load.
                Assert.InRange(s.Columns[0].Width, 2900, 3100);
                Assert.Equal(1, s.Shapes.Count);
                Assert.True(s.Rows[1].PageBreak);
                // Row 0 shows that the break stayed on row 1 alone.
                Assert.False(s.Rows[0].PageBreak);
                Assert.Equal(1, s.Rows.Frozen);
            }
        }

        [Fact]
        public void Csv_SaveAndLoad_KeepsTextAndNumbers()
        {
            var book = new BelbeNix();
            var sheet = book.Sheets[0];
            sheet[0, 0].Value = "a, \"quoted\" text";
            sheet[0, 1].Value = 7;
            sheet[1, 1].Value = "12";
            string path = Path.Combine(Path.GetTempPath(), "belbenix-" + Guid.NewGuid().ToString("N") + ".csv");
            book.Save(path);

            var loaded = new BelbeNix();
            loaded.Load(path);
            File.Delete(path);
            var s = loaded.Sheets[0];
            Assert.Equal("a, \"quoted\" text", s[0, 0].Value);
            // The number 7 comes back as a double, while the text "12" below stays a string and
            // does not become a number.
            Assert.Equal(7.0, s[0, 1].Value);
            Assert.Equal("12", s[1, 1].Value);
            // Cell (1, 0) was never set, so the load creates no cell there and GetCell returns
            // null.
            Assert.Null(s.GetCell(1, 0));
        }

        // a file that is not a compound file is reported as a storage that can't be opened
        [Fact]
        public void Load_XlsThatIsNoCompoundFile_ThrowsIOException()
        {
            string path = Path.Combine(Path.GetTempPath(), "belbenix-" + Guid.NewGuid().ToString("N") + ".xls");
            File.WriteAllText(path, "Name,Count\r\nApple,12\r\n");
            try
            {
                // The file's text is valid CSV, but with the .xls extension the load fails with an
                // IOException instead of reading it as text.
                Assert.Throws<IOException>(() => new BelbeNix().Load(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // R1C1 text from ToR1Format reads back through ToA1Format to the same cell, relative
        // (zero offsets too) and absolute; lower-case A1 text and "from:to" areas parse
        [Fact]
        public void CellReferences_RoundTripAndParse()
        {
            // Row 2, column 3 (zero-based) is D3. Its R1C1 text is relative to row 5, column 1,
            // and converting it back from the same base gives D3 again.
            Assert.Equal("D3", CellReference.ToA1Format(new CellReference(2, 3).ToR1Format(5, 1), 5, 1));
            // Row 5, column 1 is the base cell itself, so both R1C1 offsets are zero, and the text
            // still comes back as B6.
            Assert.Equal("B6", CellReference.ToA1Format(new CellReference(5, 1).ToR1Format(5, 1), 5, 1));
            var abs = new CellReference(2, 3, XLReferenceType.Absolute, XLReferenceType.Absolute);
            Assert.Equal("$D$3", CellReference.ToA1Format(abs.ToR1Format(0, 0), 0, 0));
            // Columns are zero-based, so D is 3.
            Assert.Equal(3, new CellReference("d3", XLReferenceMode.A1).Column);

            var book = new BelbeNix();
            var range = new XLCellRange(book, book.Sheets[0].Name + "!B2:D5");
            // B2:D5 spans rows 2 to 5, which is four rows, and columns B to D, which is three
            // columns.
            Assert.Equal(4, range.RowCount);
            Assert.Equal(3, range.ColumnCount);
        }

        // in the 1904 date system serial 0 is 1 January 1904
        [Fact]
        public void FromExcelDate_1904SystemCountsFromJanuary1904()
        {
            Assert.Equal(new DateTime(1904, 1, 2), XLCell.FromExcelDate(1, true));
            // 1904 has 366 days and 1905 has 365, so serial 731 is 1 January 1906. The remaining
            // 151 days (31 + 28 + 31 + 30 + 31) reach 1 June.
            Assert.Equal(new DateTime(1906, 6, 1), XLCell.FromExcelDate(882, true));
        }

        // a clone gets its own copies of the styles and leaves the original's in place
        [Fact]
        public void Clone_CopiesStylesAndKeepsTheOriginals()
        {
            var book = new BelbeNix();
            // GetStyleIndex puts the style into the book's _styles list before the count is taken.
            book.GetStyleIndex(new XLStyle(book) { Format = "0.00" });
            int count = book._styles.Count;
            var copy = book.Clone();
            Assert.Equal(count, book._styles.Count);
            Assert.Equal(count, copy._styles.Count);
            // The first entries are different objects, so the clone holds copies and does not
            // share the original's styles.
            Assert.NotSame(book._styles[0], copy._styles[0]);
        }
    }
}
