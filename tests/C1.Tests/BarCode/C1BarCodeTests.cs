using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using C1.BarCode;
using C1.Win.BarCode;
using Xunit;
using ZXing;

namespace C1.Tests
{
    public class C1BarCodeTests
    {
        // The test host meets the licence check on its design-time branch.
        private static C1BarCode Create(CodeType type, string text)
        {
            var barCode = new C1BarCode { CodeType = type, Text = text, ModuleSize = 2 };
            barCode.QuietZone = new QuietZone(20, 10, 20, 10);
            return barCode;
        }

        [Theory]
        [InlineData(CodeType.QRCode, "Hello, World 123", BarcodeFormat.QR_CODE)]
        [InlineData(CodeType.Pdf417, "PDF417 with ZXing", BarcodeFormat.PDF_417)]
        [InlineData(CodeType.DataMatrix, "DataMatrix 200", BarcodeFormat.DATA_MATRIX)]
        [InlineData(CodeType.Code_128auto, "Code128 123456", BarcodeFormat.CODE_128)]
        [InlineData(CodeType.EAN_13, "590123412345", BarcodeFormat.EAN_13)]
        [InlineData(CodeType.MaxiCode, "MaxiCode Test 123 abc", BarcodeFormat.MAXICODE)]
        public void RenderedImageDecodes(CodeType type, string text, BarcodeFormat format)
        {
            using (var barCode = Create(type, text))
            using (var image = (Bitmap)barCode.Image)
            {
                var reader = new BarcodeReader();
                reader.Options.PossibleFormats = new List<BarcodeFormat> { format };
                reader.Options.TryHarder = true;
                // ZXing.Net reads MaxiCode only as a pure symbol.
                reader.Options.PureBarcode = format == BarcodeFormat.MAXICODE;
                var result = reader.Decode(image);
                Assert.NotNull(result);
                // EAN-13 carries its check digit.
                Assert.Equal(type == CodeType.EAN_13 ? text + "7" : text, result.Text);
            }
        }

        [Fact]
        public void Rss14FitsTheControlAndDecodes()
        {
            using (var barCode = Create(CodeType.RSS14, "2001234567890"))
            {
                barCode.AutoSize = false;
                barCode.BarHeight = 0;
                barCode.Size = new Size(400, 140);
                using (var image = (Bitmap)barCode.Image)
                {
                    var reader = new BarcodeReader();
                    reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.RSS_14 };
                    Assert.Equal("20012345678909", reader.Decode(image)?.Text);
                }
            }
        }

        [Fact]
        public void Code128BarsFollowThePublishedTable()
        {
            using (var barCode = Create(CodeType.Code_128_B, "A"))
            using (var image = (Bitmap)barCode.Image)
            {
                // Start B (104), 'A' (33), check (104 + 33) % 103 = 34, stop.
                Assert.Equal("211214" + "111323" + "131123" + "2331112", Runs(image, image.Height / 2, 2));
            }
        }

        [Fact]
        public void Rm4sccCheckCharacterCountsRowsAndColumnsFromOne()
        {
            using (var barCode = Create(CodeType.RM4SCC, "SN34RD1A"))
            using (var image = (Bitmap)barCode.Image)
            {
                // Bars every two modules from the first dark column: A ascender, D descender,
                // F full, T tracker. "SN34RD1A" takes the check character K (row 4, column 3).
                int left = 0;
                while (image.GetPixel(left, image.Height / 2).R > 128) left++;
                int top = 10, bottom = image.Height - 11;
                var states = new System.Text.StringBuilder();
                for (int x = left + 1; x < image.Width; x += 4)
                {
                    if (image.GetPixel(x, image.Height / 2).R > 128) break;
                    bool up = image.GetPixel(x, top + 2).R <= 128, down = image.GetPixel(x, bottom - 2).R <= 128;
                    states.Append(up ? (down ? 'F' : 'A') : (down ? 'D' : 'T'));
                }
                Assert.Equal(38, states.Length);
                Assert.Equal("ADDA", states.ToString(33, 4));
                Assert.Equal('F', states[37]);
            }
        }

        [Fact]
        public void DataMatrixStructuredAppendSplitsTheValueAcrossSymbols()
        {
            // 12 x 12 holds 5 data codewords: the 4 of the header and one of data, so "ABC" takes
            // three symbols. ZXing.Net skips the header codeword 233 and reads the next three as
            // ASCII (codeword - 1): sequence 0x0E, 0x1E, 0x2E (part << 4 | 17 - 3), file
            // identification 1 and 8 (7 in base 254, digits 1-254).
            var texts = new List<string>();
            for (int part = 0; part < 3; part++)
            {
                using (var barCode = Create(CodeType.DataMatrix, "ABC"))
                {
                    barCode.DataMatrixOptions.Ecc200SymbolSize = DataMatrixEcc200SymbolSize.Square12;
                    barCode.DataMatrixOptions.StructuredAppend = true;
                    barCode.DataMatrixOptions.StructureNumber = part;
                    barCode.DataMatrixOptions.FileIdentifier = 7;
                    using (var image = (Bitmap)barCode.Image)
                    {
                        var reader = new BarcodeReader();
                        reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.DATA_MATRIX };
                        texts.Add(reader.Decode(image)?.Text);
                    }
                }
            }
            Assert.Equal(new[] { "\r\0\aA", "\u001D\0\aB", "-\0\aC" }, texts);
        }

        [Fact]
        public void RightToLeftSupplementStandsLeftOfTheMainSymbol()
        {
            // Right to left turns the whole row, EAN-13 and its 2-digit supplement, half round:
            // the bars read as those of left to right backwards.
            var runs = new List<string>();
            foreach (var direction in new[] { BarCodeDirection.LeftToRight, BarCodeDirection.RightToLeft })
                using (var barCode = Create(CodeType.EAN_13, "590123412345"))
                {
                    barCode.AdditionalNumber = "12";
                    barCode.BarDirection = direction;
                    using (var image = (Bitmap)barCode.Image)
                        runs.Add(Runs(image, image.Height / 2, 2));
                }
            Assert.Equal(59 + 1 + 13, runs[0].Length);
            Assert.Equal(new string(runs[0].Reverse().ToArray()), runs[1]);
        }

        [Fact]
        public void InvalidTextRaisesEncodingError()
        {
            using (var barCode = Create(CodeType.EAN_13, "59012341234X"))
            {
                EncodingErrorEventArgs error = null;
                barCode.EncodingError += (s, e) => error = e;
                barCode.Image.Dispose();
                Assert.NotNull(error);
                Assert.Equal(BarCodeException.EnumErrorCode.BadValue, error.ErrorCode);
            }
        }

        [Fact]
        public void MicroPdf417RowsCarryTheirClusterAndCheckedCodewords()
        {
            // Three characters are too short a run for text compaction: byte compaction latch
            // 901 and one codeword per byte fill the 4 data codewords of the smallest size,
            // 1 column x 11 rows (7 error correction codewords), 38 modules wide.
            using (var barCode = Create(CodeType.MicroPDF417, "ABC"))
            using (var image = (Bitmap)barCode.Image)
            {
                bool[][] rows = StackedRows(image, 38, 2);
                Assert.Equal(11, rows.Length);
                for (int r = 0; r < rows.Length; r++)
                {
                    AssertRap(rows[r], 0);
                    AssertRap(rows[r], 27);
                    // Row by row the RAPs step through their sequence, in which each pattern
                    // moves one module between two neighbouring elements of the one before.
                    if (r > 0)
                        foreach (int from in new[] { 0, 27 })
                        {
                            List<int> a = Elements(rows[r - 1], from, 10), b = Elements(rows[r], from, 10);
                            var changed = new List<int>();
                            for (int e = 0; e < 6; e++)
                                if (a[e] != b[e]) changed.Add(e);
                            Assert.Equal(2, changed.Count);
                            Assert.Equal(changed[0] + 1, changed[1]);
                            Assert.Equal(0, b[changed[0]] - a[changed[0]] + b[changed[1]] - a[changed[1]]);
                        }
                }
                List<int> codewords = Codewords(rows, 10);
                Assert.Equal(new[] { 901, 65, 66, 67 }, codewords.GetRange(0, 4));
                AssertErrorCorrection(codewords, 7);
            }
        }

        [Theory]
        [InlineData(MicroPDF417SymbolCompactionMode.NumericCompactionMode, 0, BarCodeException.EnumErrorCode.MicroPDF417CompactionMode)]
        [InlineData(MicroPDF417SymbolCompactionMode.Auto, 3, BarCodeException.EnumErrorCode.MicroPDF417SegmentIndexCount)]
        public void MicroPdf417RefusesTextOutsideItsModeAndASegmentPastTheCount(MicroPDF417SymbolCompactionMode mode, int segmentIndex, BarCodeException.EnumErrorCode code)
        {
            using (var barCode = Create(CodeType.MicroPDF417, "12A"))
            {
                barCode.MicroPDF417Options.CompactionMode = mode;
                barCode.MicroPDF417Options.SegmentCount = segmentIndex > 0 ? 2 : 0;
                barCode.MicroPDF417Options.SegmentIndex = segmentIndex;
                EncodingErrorEventArgs error = null;
                barCode.EncodingError += (s, e) => error = e;
                barCode.Image.Dispose();
                Assert.Equal(code, error?.ErrorCode);
            }
        }

        [Fact]
        public void CompositeComponentsAboveRss14StackedCarryTheElementString()
        {
            // (11)990102 in general purpose compaction after the encodation method bit 0: the
            // digit pairs 11, 99, 01, 02 as 11 * d1 + d2 + 8 in 7 bits, the alphanumeric latch
            // 0000, then the pad 00100 repeated.
            string bits = "0" + "0010100" + "1110100" + "0001001" + "0001010" + "0000";
            using (var barCode = Create(CodeType.RSS14Stacked, "0361234567890"))
            {
                barCode.GS1CompositeOptions.Type = GS1CompositeType.CCA;
                barCode.GS1CompositeOptions.Value = "(11)990102";
                using (var image = (Bitmap)barCode.Image)
                {
                    // CC-A of two columns, 5 rows of 6 data and 4 check codewords (59 bits in
                    // base 928): left RAP, two codewords, right RAP, stop bar, 55 modules.
                    bool[][] rows = StackedRows(image, 55, 2, 5);
                    foreach (bool[] row in rows)
                    {
                        AssertRap(row, 0);
                        AssertRap(row, 44);
                        Assert.True(row[54]);
                    }
                    List<int> codewords = Codewords(rows, 10, 27);
                    ulong value = System.Convert.ToUInt64(Padded(bits, 59), 2);
                    var expected = new int[6];
                    for (int d = 5; d >= 0; d--, value /= 928)
                        expected[d] = (int)(value % 928);
                    Assert.Equal(expected, codewords.GetRange(0, 6));
                    AssertErrorCorrection(codewords, 4);
                }
                // CC-B: the smallest two-column MicroPDF417, 2 x 8 with 8 check codewords; 920,
                // byte compaction 901 and the stream padded to the 7 bytes left (6 in one group
                // of 5 codewords, then one).
                barCode.GS1CompositeOptions.Type = GS1CompositeType.CCB;
                using (var image = (Bitmap)barCode.Image)
                {
                    bool[][] rows = StackedRows(image, 55, 2, 8);
                    List<int> codewords = Codewords(rows, 10, 27);
                    string padded = Padded(bits, 56);
                    ulong group = System.Convert.ToUInt64(padded.Substring(0, 48), 2);
                    var expected = new List<int> { 920, 901 };
                    for (int k = 4; k >= 0; k--)
                        expected.Add((int)(group / (ulong)System.Math.Pow(900, k) % 900));
                    expected.Add(System.Convert.ToInt32(padded.Substring(48), 2));
                    Assert.Equal(expected, codewords.GetRange(0, 8));
                    AssertErrorCorrection(codewords, 8);
                }
            }
        }

        [Fact]
        public void CompositeValueOutsideIso646RaisesEncodingError()
        {
            using (var barCode = Create(CodeType.RSS14Stacked, "0361234567890"))
            {
                barCode.GS1CompositeOptions.Type = GS1CompositeType.CCA;
                barCode.GS1CompositeOptions.Value = "(21)A~B";
                EncodingErrorEventArgs error = null;
                barCode.EncodingError += (s, e) => error = e;
                barCode.Image.Dispose();
                Assert.Equal(BarCodeException.EnumErrorCode.BadValue, error?.ErrorCode);
            }
        }

        [Fact]
        public void Gs1128EndsVariableLengthDataWithFnc1BeforeAnotherAi()
        {
            // (10), batch or lot, is of variable length: FNC1 (read as GS) ends it before (21).
            using (var barCode = Create(CodeType.UCCEAN128, "(10)LOT7(21)S1"))
            using (var image = (Bitmap)barCode.Image)
            {
                var reader = new BarcodeReader();
                reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.CODE_128 };
                reader.Options.AssumeGS1 = true;
                Assert.Equal("]C110LOT7\u001D21S1", reader.Decode(image)?.Text);
            }
        }

        [Fact]
        public void MicroPdf417TextBeginsWithTheTextLatch()
        {
            // A MicroPDF417 symbol starts in byte compaction: the text compaction pairs of
            // "ABCDEF" (0 * 30 + 1, 2 * 30 + 3, 4 * 30 + 5) follow the latch 900, which fills the
            // 4 data codewords of 1 column x 11 rows.
            using (var barCode = Create(CodeType.MicroPDF417, "ABCDEF"))
            using (var image = (Bitmap)barCode.Image)
            {
                List<int> codewords = Codewords(StackedRows(image, 38, 2), 10);
                Assert.Equal(new[] { 900, 1, 63, 125 }, codewords.GetRange(0, 4));
                AssertErrorCorrection(codewords, 7);
            }
        }

        [Fact]
        public void DataMatrix144Decodes()
        {
            // 10 interleaved blocks, 8 of 156 and 2 of 155 data codewords: the check codewords
            // go on from block 9.
            using (var barCode = Create(CodeType.DataMatrix, "Data Matrix 144 x 144"))
            {
                barCode.DataMatrixOptions.Ecc200SymbolSize = DataMatrixEcc200SymbolSize.Square144;
                using (var image = (Bitmap)barCode.Image)
                    Assert.Equal("Data Matrix 144 x 144", Decode(image, BarcodeFormat.DATA_MATRIX)?.Text);
            }
        }

        [Fact]
        public void AsciiTextCarriesNoEci()
        {
            // "Ab1" fills the 3 data codewords of 10 x 10 without ECI 26 (two codewords); ZXing.Net
            // reads it as symbology identifier ]d1, not ]d4 (with ECI).
            using (var barCode = Create(CodeType.DataMatrix, "Ab1"))
            {
                barCode.DataMatrixOptions.Ecc200SymbolSize = DataMatrixEcc200SymbolSize.Square10;
                using (var image = (Bitmap)barCode.Image)
                {
                    Result result = Decode(image, BarcodeFormat.DATA_MATRIX);
                    Assert.Equal("Ab1", result?.Text);
                    Assert.Equal("]d1", result.ResultMetadata[ResultMetadataType.SYMBOLOGY_IDENTIFIER]);
                }
            }
            // PDF417 of one column (start pattern, left row indicator, the codeword, right row
            // indicator, stop pattern: 86 modules): the symbol length descriptor 5, then byte
            // compaction 901 and the bytes.
            using (var barCode = Create(CodeType.Pdf417, "Ab1"))
            {
                barCode.PDF417Options.Column = 1;
                using (var image = (Bitmap)barCode.Image)
                    Assert.Equal(new[] { 5, 901, 65, 98, 49 }, Codewords(StackedRows(image, 86, 3), 34).GetRange(0, 5));
            }
        }

        [Theory]
        [InlineData(CodeType.RSS14Stacked, 3)]
        [InlineData(CodeType.RSS14StackedOmnidirectional, 5)]
        public void Rss14StackedSeparatorsFollowTheSymbology(CodeType type, int rowCount)
        {
            using (var barCode = Create(type, "0361234567890"))
            {
                // The rows between the two halves are separators, light in their first and last
                // four modules.
                using (var image = (Bitmap)barCode.Image)
                {
                    List<bool[]> rows = DistinctRows(image, 50);
                    Assert.Equal(rowCount, rows.Count);
                    for (int r = 1; r < rowCount - 1; r++)
                        foreach (int m in new[] { 0, 1, 2, 3, 46, 47, 48, 49 })
                            Assert.False(rows[r][m]);
                }
                if (type != CodeType.RSS14Stacked)
                    return;
                // Below a composite component, the top row has its own separator: light in the
                // first and last four modules, the complement of the row between them, but over
                // the finder (modules 18-32) dark only in every other module of a light run.
                barCode.GS1CompositeOptions.Type = GS1CompositeType.CCA;
                barCode.GS1CompositeOptions.Value = "(11)990102";
                using (var image = (Bitmap)barCode.Image)
                {
                    List<bool[]> rows = DistinctRows(image, 50);
                    bool[] separator = rows[rows.Count - 4], top = rows[rows.Count - 3];
                    bool dark = true;
                    for (int m = 0; m < 50; m++)
                    {
                        bool finder = m >= 18 && m <= 32;
                        Assert.Equal(m >= 4 && m < 46 && !top[m] && (!finder || dark), separator[m]);
                        dark = finder && !top[m] ? !dark : true;
                    }
                }
            }
        }

        [Fact]
        public void IntegerDividesByLongDivisorsAndKeepsZeroAndRemaindersSigned()
        {
            // The trial quotient 10^12 overshoots the three-limb divisor; stepping it down one by
            // one would take millions of passes.
            var a = new Integer("199990000000000000000");
            var division = System.Threading.Tasks.Task.Run(() => new[] { (a / 199999999).ToString(), (a % 199999999).ToString() });
            Assert.True(division.Wait(10000));
            Assert.Equal(new[] { "999950004999", "150004999" }, division.Result);
            Assert.True(new Integer(5) + -5 == 0);
            Assert.Equal("1", (new Integer(7) % -3).ToString());
            Assert.Equal("0", (new Integer(0) * -5).ToString());
        }

        [Fact]
        public void Code25intlvOptionsWithOtherSettingsAreNotEqual()
        {
            var plain = new Code25intlvOptions();
            Assert.Equal(plain, new Code25intlvOptions());
            Assert.NotEqual(plain, new Code25intlvOptions { BearBar = true });
            Assert.NotEqual(plain, new Code25intlvOptions { LineStrokeThickness = 3 });
            Assert.NotEqual(plain, new Code25intlvOptions { LineStroke = Color.Red });
        }

        [Fact]
        public void RssExpandedStackedRowsStayWithinTheSymbol()
        {
            // Five segments on four rows: two a row fill three, and no row is left empty.
            var engine = new BarEngine { CodeType = BarStyle.cbsRSSExpandedStacked, RSSRowCount = 4, IsAutoModuleSize = false, FixedModuleSize = 2, CaptionPos = BarCodeCaptionPosition.None };
            using (Bitmap image = Draw(engine, "(01)98898765432106(21)12345678"))
            {
                var reader = new BarcodeReader();
                reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.RSS_EXPANDED };
                reader.Options.TryHarder = true;
                Assert.Equal("(01)98898765432106(21)12345678", reader.Decode(image)?.Text);
            }
            // Under a composite, six segments on two rows: the second row follows an odd count of
            // elements, so its left guard begins with a bar at the left edge of the symbol. Rows are
            // 34 modules high, the second below the composite's separator and the row gap, from
            // y = 96.
            engine.GS1CompositeType = GS1CompositeType.CCA;
            engine.RSSRowCount = 2;
            using (Bitmap image = Draw(engine, "(01)98898765432106(10)ABC123"))
                Assert.True(image.GetPixel(20, 150).R <= 128);
        }

        /// <summary>The engine's symbol at its natural size on white, from (20, 20), as BarcodeExRenderer draws it.</summary>
        private static Bitmap Draw(BarEngine engine, string text)
        {
            var image = new Bitmap(400, 200);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                var device = new BarCodeDrawingDevice(graphics, SystemFonts.DefaultFont, System.Windows.Forms.HorizontalAlignment.Left);
                C1.Win.Interop.Size size = engine.CalculateSize2(device, text);
                engine.DrawEx(device, new C1.Win.Interop.Rect(20, 20, size.Width, size.Height), text);
            }
            return image;
        }

        /// <summary>Reads the symbol alone on its quiet zone (pure), as ZXing.Net reads modules of one pixel.</summary>
        private static Result Decode(Bitmap image, BarcodeFormat format)
        {
            var reader = new BarcodeReader();
            reader.Options.PossibleFormats = new List<BarcodeFormat> { format };
            reader.Options.PureBarcode = true;
            return reader.Decode(image);
        }

        /// <summary>
        /// The module rows of the image, top down, each the run of equal pixel rows, sampled at the
        /// centre of width modules from the first dark pixel of the last dark row.
        /// </summary>
        private static List<bool[]> DistinctRows(Bitmap image, int width)
        {
            int bottom = image.Height - 1;
            while (Enumerable.Range(0, image.Width).All(x => image.GetPixel(x, bottom).R > 128)) bottom--;
            int left = 0, right = image.Width - 1;
            while (image.GetPixel(left, bottom).R > 128) left++;
            while (image.GetPixel(right, bottom).R > 128) right--;
            int module = (right - left + 1) / width;
            var rows = new List<bool[]>();
            string last = null;
            for (int y = 0; y <= bottom; y++)
            {
                var row = new bool[width];
                for (int m = 0; m < width; m++)
                    row[m] = image.GetPixel(left + m * module + module / 2, y).R <= 128;
                string key = string.Concat(row.Select(d => d ? '1' : '0'));
                if (key != last && row.Contains(true))
                    rows.Add(row);
                last = key;
            }
            return rows;
        }

        private static string Padded(string bits, int length)
        {
            while (bits.Length < length)
                bits += "00100";
            return bits.Substring(0, length);
        }

        /// <summary>
        /// Module rows of the stacked symbol at the top of the image, width modules wide (its first
        /// dark row spans it), each row rowHeight modules high, sampled at the centre of each
        /// module; count rows, or as many as the dark bounds hold.
        /// </summary>
        private static bool[][] StackedRows(Bitmap image, int width, int rowHeight, int count = -1)
        {
            int top = -1, bottom = -1;
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    if (image.GetPixel(x, y).R <= 128)
                    {
                        if (top < 0) top = y;
                        bottom = y;
                    }
            int left = 0, right = image.Width - 1;
            while (image.GetPixel(left, top).R > 128) left++;
            while (image.GetPixel(right, top).R > 128) right--;
            int module = (right - left + 1) / width;
            Assert.Equal(width * module, right - left + 1);
            if (count < 0)
            {
                count = (bottom - top + 1) / (module * rowHeight);
                Assert.Equal(count * module * rowHeight, bottom - top + 1);
            }
            var rows = new bool[count][];
            for (int r = 0; r < count; r++)
            {
                rows[r] = new bool[width];
                for (int m = 0; m < width; m++)
                    rows[r][m] = image.GetPixel(left + m * module + module / 2, top + r * module * rowHeight + module * rowHeight / 2).R <= 128;
            }
            return rows;
        }

        /// <summary>Elements of modules [from, from + length), as run widths.</summary>
        private static List<int> Elements(bool[] row, int from, int length)
        {
            var widths = new List<int>();
            for (int m = from; m < from + length; m++)
            {
                if (m == from || row[m] != row[m - 1])
                    widths.Add(0);
                widths[widths.Count - 1]++;
            }
            return widths;
        }

        /// <summary>A row address pattern: 10 modules, 3 bars and 3 spaces, bar first, then a bar.</summary>
        private static void AssertRap(bool[] row, int from)
        {
            Assert.True(row[from]);
            Assert.Equal(6, Elements(row, from, 10).Count);
            Assert.True(row[from + 10]);
        }

        /// <summary>
        /// Codewords of the rows, at the given module offsets: each has 4 bars and 4 spaces, and
        /// its cluster (E1 - E3 + E5 - E7 + 9) mod 9 steps by 3 from row to row (all codewords of
        /// a row share it); values by ZXing.Net's PDF417 decoder table.
        /// </summary>
        private static List<int> Codewords(bool[][] rows, params int[] offsets)
        {
            var common = typeof(BarcodeReader).Assembly.GetType("ZXing.PDF417.PDF417Common");
            var codewords = new List<int>();
            int first = -1;
            for (int r = 0; r < rows.Length; r++)
                foreach (int from in offsets)
                {
                    List<int> e = Elements(rows[r], from, 17);
                    Assert.Equal(8, e.Count);
                    Assert.True(rows[r][from]);
                    int cluster = (e[0] - e[2] + e[4] - e[6] + 9) % 9;
                    if (first < 0) first = cluster;
                    Assert.Equal((first + 3 * r) % 9, cluster);
                    long symbol = 0;
                    for (int m = from; m < from + 17; m++)
                        symbol = symbol << 1 | (rows[r][m] ? 1L : 0L);
                    codewords.Add((int)common.GetMethod("getCodeword").Invoke(null, new object[] { symbol }));
                }
            return codewords;
        }

        /// <summary>The codewords, error correction last, form a Reed-Solomon code word over GF(929).</summary>
        private static void AssertErrorCorrection(List<int> codewords, int ecCount)
        {
            int errors;
            Assert.True(new ZXing.PDF417.Internal.EC.ErrorCorrection().decode(codewords.ToArray(), ecCount, new int[0], out errors));
            Assert.Equal(0, errors);
        }

        /// <summary>Widths of the dark and light runs of a row, in modules, from the first dark pixel.</summary>
        private static string Runs(Bitmap image, int y, int module)
        {
            var sb = new System.Text.StringBuilder();
            int x = 0;
            while (x < image.Width && image.GetPixel(x, y).R > 128) x++;
            int last = image.Width - 1;
            while (last > x && image.GetPixel(last, y).R > 128) last--;
            while (x <= last)
            {
                bool dark = image.GetPixel(x, y).R <= 128;
                int start = x;
                while (x <= last && (image.GetPixel(x, y).R <= 128) == dark) x++;
                sb.Append((x - start) / module);
            }
            return sb.ToString();
        }
    }
}
