/*
 * Builds a generated document with a tagged text long enough to span pages, plus an optional
 * 50-row table, and writes it to a memory stream in one of the native formats. It then reads it
 * back into a fresh TelviLor and checks the pages, tags, fragments and a second layout. Other
 * facts are checked on their own. A C1dx stream read as C1db is refused with a set message, and an
 * XML child of a non-render type is refused before it is constructed. Grouped aggregates survive a
 * .c1db round trip, and code ranges merge. A gradient brush is rebuilt, and a 128-bit flag set
 * round-trips through a decimal.
 */
using System.IO;
using C1.FenleVel;
using C1.FenleVel.DataBinding;
using Xunit;

namespace C1.Tests
{
    // A generated document saved in each native format and loaded back.
    public class DocumentSerializationTests
    {
        /// <summary>
        /// The "[Name]" in the text refers to the "Name" tag, whose value is checked after loading;
        /// the 400 sentences fill more than a page.
        /// </summary>
        private static TelviLor MakeDocument(bool withTable)
        {
            var doc = new TelviLor();
            doc.Tags.Add(new Tag("Name", "World"));
            var sb = new System.Text.StringBuilder("Hello [Name]. ");
            for (int i = 0; i < 400; i++)
                sb.Append("Some text " + i + " to fill the page. ");
            doc.Body.Children.Add(new RenderText(sb.ToString()));
            if (withTable)
            {
                var table = new RenderTable();
                for (int r = 0; r < 50; r++)
                    table.Cells[r, 0].Text = "Row " + r;
                doc.Body.Children.Add(table);
            }
            // Generating before returning gives the document pages to save;
            // SavedDocumentLoadsWithItsPages relies on more than one.
            doc.Generate();
            return doc;
        }

        private static TelviLor SaveAndLoad(TelviLor doc, C1DocumentFormatEnum format)
        {
            var ms = new MemoryStream();
            doc.Save(ms, format);
            // Save leaves the stream at its end, so it is rewound; otherwise Load would start
            // reading past the data.
            ms.Position = 0;
            var loaded = new TelviLor();
            loaded.Load(ms, format);
            return loaded;
        }

        [Theory]
        [InlineData(C1DocumentFormatEnum.C1d)]
        [InlineData(C1DocumentFormatEnum.C1dx)]
        [InlineData(C1DocumentFormatEnum.C1db)]
        public void SavedDocumentLoadsWithItsPages(C1DocumentFormatEnum format)
        {
            // With the table the body holds two children, the text and the table, which is what
            // the count of 2 below expects.
            TelviLor doc = MakeDocument(true);
            Assert.True(doc.Pages.Count > 1);
            TelviLor loaded = SaveAndLoad(doc, format);
            Assert.Equal(doc.Pages.Count, loaded.Pages.Count);
            Assert.Equal(2, loaded.Body.Children.Count);
            // the loaded objects know their document (given after an XML load)
            Assert.Same(loaded, loaded.Body.Children[0].Document);
            Assert.Equal(doc.CreationDpi, loaded.CreationDpi);
            Assert.Equal("World", loaded.Tags["Name"].Value);
            // each fragment read with the pages is also a fragment of its object, once
            var text = loaded.Body.Children[0];
            Assert.Equal(doc.Body.Children[0].Fragments.Count, text.Fragments.Count);
            // The first fragment on the first page is the very object held by the text, so loading
            // links pages and objects to the same fragments instead of keeping copies.
            Assert.Same(loaded.Pages[0].Fragments[0], text.Fragments[0]);
        }

        [Theory]
        [InlineData(C1DocumentFormatEnum.C1d)]
        [InlineData(C1DocumentFormatEnum.C1dx)]
        [InlineData(C1DocumentFormatEnum.C1db)]
        public void LoadedDocumentGeneratesAgain(C1DocumentFormatEnum format)
        {
            TelviLor doc = MakeDocument(true);
            TelviLor loaded = SaveAndLoad(doc, format);
            // Laying the loaded document out again must give as many pages as the original layout
            // did.
            loaded.Generate();
            Assert.Equal(doc.Pages.Count, loaded.Pages.Count);
        }

        [Fact]
        public void LoadingAnotherFormatAsC1dbFails()
        {
            var ms = new MemoryStream();
            // Only a valid C1dx stream is needed here, so the table is left out.
            MakeDocument(false).Save(ms, C1DocumentFormatEnum.C1dx);
            ms.Position = 0;
            var e = Assert.ThrowsAny<System.Exception>(() => new TelviLor().Load(ms, C1DocumentFormatEnum.C1db));
            // The exact message is compared, so any change to its wording fails this test.
            Assert.Equal("Invalid C1DB file format.", e.Message);
        }

        /// <summary>
        /// Made counts constructor calls across all instances, so it shows whether the loader
        /// created the object at all.
        /// </summary>
        public class NotARenderObject
        {
            public static int Made;
            public NotARenderObject() { Made++; }
        }

        // a body child named by a type that is no render object is refused before it is made
        [Fact]
        public void ChildOfAnotherTypeThanItsCollectionHoldsIsNotMade()
        {
            var ms = new MemoryStream();
            MakeDocument(false).Save(ms, C1DocumentFormatEnum.C1d);
            // The saved .c1d is read as UTF-8 XML, and an element naming NotARenderObject is put
            // before the first body child. If "<Body><Children>" is not found, Replace leaves the
            // XML as it was, and the load below would not throw.
            string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray()).Replace("<Body><Children>",
                "<Body><Children><C1.Tests.DocumentSerializationTests..NotARenderObject />");
            var input = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml));
            Assert.ThrowsAny<System.Exception>(() => new TelviLor().Load(input, C1DocumentFormatEnum.C1d));
            Assert.Equal(0, NotARenderObject.Made);
        }

        // a grouped query with aggregates, saved as .c1db (as C1MultiDocument stores its items),
        // generates after loading with its aggregates and their binding
        [Fact]
        public void AggregatesOfAGroupedQueryGenerateAfterC1dbLoad()
        {
            C1.FenleVel.DataBinding.DataSet ds;
            TelviLor doc = DataBindingTests.OdbcDocument(DataBindingTests.OdbcTableP(), "select \"Name\", \"Qty\" from \"P\" where \"Qty\" > ?", 0, out ds);
            var area = (RenderArea)doc.Body.Children[0];
            // Rows are grouped by the value of Qty \ 2, so several quantities can fall into one
            // group.
            area.DataBinding.Grouping.Expressions.Add("Fields!Qty.Value \\ 2");
            area.Children.Add(new RenderText("[Aggregates!Sub.Value] [Aggregates!All.Value]"));
            // Sub sums Qty within each group, while All (next) counts rows over the whole
            // document.
            doc.DataSchema.Aggregates.Add(new Aggregate("Sub", "Fields!Qty.Value", area.DataBinding, RunningEnum.Group, AggregateFuncEnum.Sum));
            var all = new Aggregate("All", "Fields!Qty.Value", area.DataBinding, RunningEnum.Document, AggregateFuncEnum.Count);
            // The non-default false is what the check after the load shows to be kept.
            all.IgnoreNullValues = false;
            doc.DataSchema.Aggregates.Add(all);

            TelviLor loaded = SaveAndLoad(doc, C1DocumentFormatEnum.C1db);
            loaded.AddWarningsWhenErrorInScript = true;
            loaded.Generate();
            // Each group prints its own sum followed by the document-wide count, which is 3 in
            // both groups, e.g. "1 3" and "5 3".
            Assert.Equal("a|1 3|b|5 3", DataBindingTests.Output(loaded));
            Assert.False(loaded.DataSchema.Aggregates["All"].IgnoreNullValues);
        }

        [Fact]
        public void GlyphRangeOverAnotherKeepsTheRangeAfterIt()
        {
            // the glyph list of an embedded font: 'c' and 'x' used, then 'a'-'e' added
            var ranges = new C1.Util.CodeRanges();
            // 'c' and 'x' become two one-character ranges; adding 'a'-'e' covers 'c', so that
            // range is absorbed, while the range for 'x' after it stays.
            ranges.Add("cx");
            ranges.Add('a', 'e');
            Assert.Equal("a-e x-x", string.Join(" ", ranges.ConvertAll(r => (char)r.First + "-" + (char)r.Last)));
        }

        [Fact]
        public void LinearGradientBrushIsBuiltAgainFromItsSavedProperties()
        {
            var rect = new System.Drawing.RectangleF(0, 0, 100, 50);
            var linear = new System.Drawing.Drawing2D.LinearGradientBrush(rect, System.Drawing.Color.Red, System.Drawing.Color.Blue, 0f);
            linear.Blend = new System.Drawing.Drawing2D.Blend { Factors = new float[] { 0, 1 }, Positions = new float[] { 0, 1 } };
            // C1DBrush keeps the brush's properties and BuildBrush makes a new brush from them;
            // the cast requires a LinearGradientBrush to come back.
            var back = (System.Drawing.Drawing2D.LinearGradientBrush)new C1.FenleVel.Serialization.C1DBrush(linear).BuildBrush();
            Assert.Equal(rect, back.Rectangle);
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), back.LinearColors[1].ToArgb());
        }

        // the data-dependent flags are written to XML as one number: bit 64 is 2^64
        [Fact]
        public void FlagsNumberOfAnUpperBitReadsBackThatBit()
        {
            var flags = new BitVector128();
            flags.SetBit(64, true);
            // 2^64 = 18446744073709551616 is one more than the largest ulong, so the value is
            // given as a decimal.
            Assert.Equal(18446744073709551616m, flags.GetValue());
            var back = new BitVector128();
            // Setting the same decimal on a fresh vector must set bit 64 alone, with bit 0 still
            // clear.
            back.SetValue(flags.GetValue());
            Assert.True(back.IsBitSet(64));
            Assert.False(back.IsBitSet(0));
        }
    }
}
