/*
 * Generates small documents and checks how the layout engine splits and places their content. Text
 * is split into page fragments and wrapped lines, and tables are split by rows. Tags, bar codes,
 * direct page rendering, print scaling, flow alignment and cyclic sizes are covered too. Most
 * tests build their own TelviLor, call Generate, and inspect its Pages, Fragments or Warnings.
 * LongText supplies filler text long enough to wrap and break pages. The later tests need no
 * generation: they cover name registries in child collections and tags, copied input actions,
 * output ranges and length expressions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using C1.FenleVel;
using C1.FenleVel.BarCode;
using C1.FenleVel.Util;
using Xunit;

namespace C1.Tests
{
    // The document engine without a preview: documents made with new TelviLor(), generated,
    // and checked on their pages and fragments (what is computed before the page metafiles).
    public class DocumentTests
    {
        /// <summary>
        /// Sentence i is 58 chars plus the digits of i, and it ends with a space. LongText(400) is
        /// 10*59 + 90*60 + 300*61 = 24290 chars, about 231 lines of 105 chars, which is four pages
        /// of 66 lines.
        /// </summary>
        private static string LongText(int sentences)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < sentences; i++)
                sb.Append("Line of text number " + i + " with some more words to wrap around. ");
            return sb.ToString();
        }

        [Fact]
        public void ShortTextMakesOnePage()
        {
            var doc = new TelviLor();
            var rt = new RenderText("Hello world");
            doc.Body.Children.Add(rt);
            doc.Generate();
            Assert.Equal(1, doc.Pages.Count);
            Assert.Equal(1, rt.Fragments.Count);
            Assert.Equal(BusyStateEnum.Ready, doc.BusyState);
        }

        [Fact]
        public void LongTextSplitsAcrossPagesWithoutLosingChars()
        {
            string text = LongText(400);
            var doc = new TelviLor();
            var rt = new RenderText(text);
            doc.Body.Children.Add(rt);
            doc.Generate();

            // about 105 chars a line and 66 lines a page on A4 with the default font
            Assert.InRange(doc.Pages.Count, 3, 6);
            Assert.Equal(doc.Pages.Count, rt.Fragments.Count);

            // the fragments follow each other: each starts where the one before ended
            int next = 0;
            // Each page has one fragment, and these checks chain the fragments' character ranges
            // from 0 to the end of the text.
            for (int i = 0; i < rt.Fragments.Count; i++)
            {
                var tf = (IRenderTextFragment)rt.Fragments[i];
                Assert.Equal(i, rt.Fragments[i].PageIndex);
                Assert.Equal(next, tf.FirstCharIndex);
                // A negative Length marks a fragment that runs to the end of the text, so its
                // length is what remains after FirstCharIndex.
                int length = tf.Length < 0 ? text.Length - tf.FirstCharIndex : tf.Length;
                Assert.True(length > 0);
                next = tf.FirstCharIndex + length;
            }
            // If all lengths add up to the text length, no characters were lost or repeated at the
            // page breaks.
            Assert.Equal(text.Length, next);
        }

        [Fact]
        public void TextLinesBreakBetweenWords()
        {
            // LongText(20) is 10*59 + 10*60 = 1190 chars, about a dozen lines, all on the first
            // page.
            string text = LongText(20);
            var doc = new TelviLor();
            var rt = new RenderText(text);
            doc.Body.Children.Add(rt);
            doc.Generate();

            RenderFragment f = rt.Fragments[0];
            // The text is rebuilt from the fragment and measured again within its bounds, which
            // recreates the wrapped lines as laid out on the page.
            C1TextBase c1Text = ((IRenderTextFragment)f).BuildC1Text(false);
            c1Text.Measure(doc, f.Bounds.Width, f.Bounds.Height, false, false);
            Assert.True(c1Text.Lines.Count > 1);
            int from = 0;
            foreach (C1TextBase.LineBase line in c1Text.Lines)
            {
                Assert.Equal(from, line.From);
                string s = text.Substring(line.From, line.Length);
                // every line but the last ends after a space, so no word is cut
                if (line.From + line.Length < text.Length)
                    Assert.EndsWith(" ", s);
                from += line.Length;
            }
            Assert.Equal(text.Length, from);
        }

        [Fact]
        public void TableSplitsByRows()
        {
            var doc = new TelviLor();
            var table = new RenderTable();
            for (int r = 0; r < 200; r++)
                for (int c = 0; c < 3; c++)
                    table.Cells[r, c].Text = "R" + r + "C" + c;
            doc.Body.Children.Add(table);
            doc.Generate();

            Assert.True(doc.Pages.Count > 1);
            Assert.Equal(doc.Pages.Count, table.Fragments.Count);
            // each row is on exactly one page, in order
            var rows = new List<int>();
            // RowsOrdinals lists the rows each page fragment holds, and joined in page order they
            // must be 0 to 199 with no row missing or repeated.
            foreach (RenderTableFragment tf in table.Fragments)
                rows.AddRange(tf.RowsOrdinals);
            Assert.Equal(200, rows.Count);
            for (int i = 0; i < rows.Count; i++)
                Assert.Equal(i, rows[i]);
        }

        [Fact]
        public void TagsResolveInText()
        {
            var doc = new TelviLor();
            doc.Tags.Add(new Tag("Name", "World"));
            var rt = new RenderText("Hello [Name]!");
            doc.Body.Children.Add(rt);
            doc.Generate();
            Assert.Equal("Hello World!", rt.GetRenderedText());
        }

        [Fact]
        public void EveryLegacyBarCodeTypeMakesAFragment()
        {
            var doc = new TelviLor();
            var barCodes = new List<RenderBarCode>();
            foreach (BarCodeEnum type in System.Enum.GetValues(typeof(BarCodeEnum)))
            {
                // Types the old engine cannot draw are skipped, so every bar code added here must
                // produce a fragment.
                if (!BarCodeUtils.IsBarcodeSupportedByOldEngine(type))
                    continue;
                var b = new RenderBarCode();
                b.BarCodeType = type;
                // Codabar data needs start and stop letters around the digits, while the other
                // types take ten digits.
                b.Text = type == BarCodeEnum.Codabar ? "A123456B" : "1234567890";
                doc.Body.Children.Add(b);
                barCodes.Add(b);
            }
            doc.Generate();
            // These two asserts show the filter kept these types, so the fragment loop below is
            // not checking an empty list.
            Assert.Contains(barCodes, b => b.BarCodeType == BarCodeEnum.Code_128auto);
            Assert.Contains(barCodes, b => b.BarCodeType == BarCodeEnum.Code25intlv);
            foreach (RenderBarCode b in barCodes)
                Assert.Equal(1, b.Fragments.Count);
        }

        [Fact]
        public void BarcodeSupplementSpacingRefusesANonPositiveValue()
        {
            BarcodeSizeOptions sizes = new RenderBarCodeEx().Options.SizeOptions;
            Assert.Throws<System.ArgumentOutOfRangeException>(() => sizes.SupplementSpacing = -5);
            // A positive value is accepted and read back unchanged.
            sizes.SupplementSpacing = 300;
            Assert.Equal(300, sizes.SupplementSpacing);
        }

        [Fact]
        public void DirectApiMakesPages()
        {
            var doc = new TelviLor();
            doc.AllowNonReflowableDocs = true;
            // The direct calls between StartDoc and EndDoc produce the pages without any call to
            // Generate.
            doc.StartDoc();
            doc.RenderBlockText("Title");
            // LongText(150) is 10*59 + 90*60 + 50*61 = 9040 chars, about 86 lines, which is more
            // than one page of 66 lines.
            doc.RenderBlockText(LongText(150));
            doc.NewPage();
            doc.RenderBlockText("Last page");
            // The text is placed at a fixed spot on the current page, so it adds no page of its
            // own.
            doc.RenderDirect(new Unit("1in"), new Unit("5in"), new RenderText("placed"));
            doc.EndDoc();
            // the long text fills the first page and part of the second, NewPage starts the third
            Assert.Equal(3, doc.Pages.Count);
            Assert.Equal(0, doc.Warnings.Count);
        }

        [Fact]
        public void ScaledPageIsTestedAgainstThePrintableAreaWhereItIsCentred()
        {
            // a 500x900 page on 1000x1000 paper is centred at (250, 50), inside the printable area
            var options = new C1PrintOptions { PageScaling = PageScalingEnum.ReduceToPaper, AutoRotate = false };
            System.Drawing.PointF location;
            double zoom;
            bool rotate;
            // The paper is 1000x1000 and its printable area spans 20 to 980 on each axis. The
            // 500x900 page fits, so ReduceToPaper keeps zoom 1. Centring gives x = (1000-500)/2 =
            // 250 and y = (1000-900)/2 = 50. The page then spans 50 to 950 vertically, which lies
            // inside the printable area.
            PrintingUtil.LayoutPrintPage(new System.Drawing.SizeF(1000, 1000), new System.Drawing.RectangleF(20, 20, 960, 960), 90,
                new System.Drawing.SizeF(500, 900), new System.Drawing.RectangleF(0, 0, 500, 900), options, out location, out zoom, out rotate);
            Assert.Equal(1.0, zoom, 6);
            Assert.Equal(new System.Drawing.PointF(250, 50), location);
        }

        [Fact]
        public void TocItemWithoutHyperlinkShowsUnknownPageNumber()
        {
            var doc = new TelviLor();
            var toc = new RenderToc();
            // Casting null picks the hyperlink overload of AddItem, so the item has no target and
            // its page number is shown as ???.
            RenderTocItem item = toc.AddItem("Intro", (C1Hyperlink)null);
            doc.Body.Children.Add(toc);
            doc.Generate();
            Assert.Single(item.Fragments);
            Assert.EndsWith("???", ((IRenderTextFragment)item.Fragments[0]).BuildC1Text(false).Text);
        }

        [Fact]
        public void BlockChildIsFlowAligned()
        {
            var doc = new TelviLor();
            var area = new RenderArea();
            area.Width = new Unit("10cm");
            var rt = new RenderText("x");
            rt.Width = new Unit("4cm");
            // With 10cm of area and 4cm of text, centring leaves 3cm on each side, which is the
            // left offset the assert computes from the fragment bounds.
            rt.Style.FlowAlign = FlowAlignEnum.Center;
            area.Children.Add(rt);
            doc.Body.Children.Add(area);
            doc.Generate();
            Assert.Equal(StackingRulesEnum.BlockTopToBottom, area.Stacking);
            RenderFragment f = rt.Fragments[0];
            Assert.Equal((f.Parent.Bounds.Width - f.Bounds.Width) / 2, f.Bounds.Left, 3);
        }

        // an auto-width area whose height and its child's height refer to each other generates,
        // with the cycle reported as in an area of fixed size
        [Fact]
        public void AutoWidthAreaWithACyclicHeightGeneratesWithAWarning()
        {
            var doc = new TelviLor();
            var area = new RenderArea();
            area.Width = Unit.Auto;
            // The area's height refers to rt.Height, and rt's height refers back to Parent.Height,
            // so neither height can be resolved.
            area.Height = new Unit("rt.Height");
            var rt = new RenderText("x");
            rt.Name = "rt";
            rt.Height = new Unit("Parent.Height");
            area.Children.Add(rt);
            doc.Body.Children.Add(area);
            doc.Generate();
            // Generate still completes, and the cycle appears as the first warning rather than as
            // an exception.
            Assert.Equal(GenerateErrorEnum.CyclicReference, doc.Warnings[0].Code);
        }

        [Fact]
        public void RenderObjectNamesAreFreedOnRemoveRenameAndReplace()
        {
            var area = new RenderArea();
            var a = new RenderText("a");
            a.Name = "a";
            var unnamed = new RenderText("b");
            area.Children.Add(a);
            area.Children.Add(unnamed);
            // An unnamed child can be removed, added again and replaced, because it holds no name
            // in the collection.
            area.Children.Remove(unnamed);
            area.Children.Add(unnamed);
            area.Children[1] = new RenderText("c");

            // a replacement of the same name takes the name over
            var a2 = new RenderText("a2");
            a2.Name = "a";
            // The replaced child gives up "a", so the replacement can register the same name
            // without a clash.
            area.Children[0] = a2;
            Assert.Same(a2, area.Children.FindByName("a"));

            // a renamed object frees its old name
            a2.Name = "b";
            Assert.Null(area.Children.FindByName("a"));
            var other = new RenderText("d");
            other.Name = "a";
            // After the rename, "a" is free again for a new child, while a2 is found under its new
            // name.
            area.Children.Add(other);
            Assert.Same(other, area.Children.FindByName("a"));
            Assert.Same(a2, area.Children.FindByName("b"));
        }

        [Fact]
        public void AssignedInputActionsReplaceTheOldOnesAndAreOwnCopies()
        {
            var source = new RenderInputButton("Next");
            source.InputActions.Add(UserActionEnum.Click, new ActionHandlerHistoryNext());
            var copy = new RenderInputButton("Prev");
            copy.InputActions.Add(UserActionEnum.Click, new ActionHandlerHistoryPrev());
            copy.AssignFrom(source);
            // A second AssignFrom still leaves one action, so assigning replaces the copy's
            // actions rather than appending to them.
            copy.AssignFrom(source);
            Assert.Single(copy.InputActions);
            Assert.IsType<ActionHandlerHistoryNext>(copy.InputActions[0].ActionHandler);
            // Changing the copy's action leaves the source's action as it was, so the copy holds
            // its own action objects.
            copy.InputActions[0].UserAction = UserActionEnum.Enter;
            Assert.Equal(UserActionEnum.Click, source.InputActions[0].UserAction);
        }

        [Fact]
        public void RenamedTagFreesItsOldName()
        {
            var doc = new TelviLor();
            var tag = new Tag("a", 1);
            doc.Tags.Add(tag);
            tag.Name = "b";
            // -1 means no tag is registered under the old name any more.
            Assert.Equal(-1, doc.Tags.IndexOfName("a"));
            doc.Tags.Add(new Tag("a", 2));
            // The new tag gets index 1, after the renamed tag at 0.
            Assert.Equal(1, doc.Tags.IndexOfName("a"));
        }

        [Fact]
        public void PageCountOfAListCountsItsPages()
        {
            Assert.Equal(3, new OutputRange("1,3,5").PageCount);
            // an open end has no count of its own
            Assert.Equal(int.MaxValue, new OutputRange("5-").PageCount);
        }

        [Fact]
        public void OpenEndedListStopsAtMaxPageNumber()
        {
            var range = new OutputRange("3-") { MaxPageNumber = 5 };
            // MaxPageNumber bounds the open range to 3, 4 and 5, and Take(10) stops the
            // enumeration if that bound did not hold.
            Assert.Equal(new[] { 3, 4, 5 }, range.Cast<int>().Take(10));
            Assert.Equal(3, range.PageCount);
        }

        [Fact]
        public void NegatedReferenceParsesAsExpression()
        {
            // A minus in front of a reference cannot be read as a plain length, so Parse returns
            // an expression.
            Assert.IsType<LengthExp>(LengthBase.Parse("-parent.width", false));
        }

        [Fact]
        public void NumberExpressionEvaluatesWithoutAContext()
        {
            object[] elements;
            string error;
            Assert.True(LengthExp.Compiler.Compile("1+2", out elements, out error));
            PageAreaBase pageArea;
            double value;
            // Compile turns "1+2" into elements, and Execute evaluates them to 3 with null passed
            // for the context arguments.
            Assert.True(LengthExp.Compiler.Execute(null, elements, null, out pageArea, out value, out error));
            Assert.Equal(3, value);
        }
    }
}
