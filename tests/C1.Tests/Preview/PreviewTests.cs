/*
 * Drives the preview pane and the full preview control on generated documents. It covers page
 * navigation, zoom, layouts, history, saving and opening files, export, toolbar buttons, the
 * outline, thumbnail and search views, the page setup and print dialogs, and scrolling.
 * MakeDocument puts each paragraph on its own page with one outline entry, so page, thumbnail and
 * outline-node counts all equal its argument. Tests that open a modal dialog start
 * PressOkInDialog's timer before the click, so OK is pressed from inside the dialog's loop. Tests
 * that need page text plant a text map on the first page through reflection with SetPageText.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.FenleVel;
using C1.Win.FenleVel;
using Xunit;

namespace C1.Tests
{
    // The preview on a generated document. Page pictures are metafiles, which this host's
    // System.Drawing leaves blank, so the jobs are checked on the pane's state.
    public class PreviewTests
    {
        // a generated document with one paragraph and one outline entry per page
        private static TelviLor MakeDocument(int pageCount)
        {
            var doc = new TelviLor();
            for (int i = 0; i < pageCount; i++)
            {
                var rt = new RenderText("Paragraph " + (i + 1));
                // Only paragraphs after the first force a page break, so the first paragraph opens
                // page 1 and no blank page comes before it.
                if (i > 0)
                    rt.BreakBefore = BreakEnum.Page;
                doc.Body.Children.Add(rt);
                // Each outline entry points at its paragraph, which is what lets selecting a node
                // move the pane to that page.
                doc.Outlines.Add(new OutlineNode("Chapter " + (i + 1), rt));
            }
            // The document is generated here so its pages exist before a pane is given it.
            doc.Generate();
            return doc;
        }

        private static FenleVelPane MakePane(TelviLor doc)
        {
            // The size is set before the document, so the pane has a client area while it lays the
            // pages out.
            var pane = new FenleVelPane { Size = new Size(600, 800) };
            pane.Document = doc;
            return pane;
        }

        [Fact]
        public void PaneShowsEveryPageOfTheDocument()
        {
            var doc = MakeDocument(3);
            using (var pane = MakePane(doc))
            {
                Assert.Equal(3, doc.Pages.Count);
                // The pane lists one page for each page of the generated document.
                Assert.Equal(3, pane.Pages.Count);
                Assert.Same(doc, pane.Document);
            }
        }

        [Fact]
        public void NavigationMovesTheStartPageWithinTheDocument()
        {
            using (var pane = MakePane(MakeDocument(4)))
            {
                // The start page moves from the first page, index 0, to index 1.
                pane.DoGoNextPage();
                Assert.Equal(1, pane.StartPageIdx);
                pane.StartPageIdx = 3;
                Assert.Equal(3, pane.StartPageIdx);
                // past the last page the index stays on the last one
                pane.DoGoNextPage();
                Assert.Equal(3, pane.StartPageIdx);
                // Going back from the last page, index 3, gives 2.
                pane.DoGoPreviousPage();
                Assert.Equal(2, pane.StartPageIdx);
                pane.StartPageIdx = 0;
                Assert.Equal(0, pane.StartPageIdx);
            }
        }

        [Fact]
        public void ZoomStepsAndModes()
        {
            using (var pane = MakePane(MakeDocument(1)))
            {
                // A factor of exactly 1 is reported as ActualSize; the step in after it changes
                // the mode to Custom.
                pane.ZoomFactor = 1;
                Assert.Equal(ZoomModeEnum.ActualSize, pane.ZoomMode);
                pane.DoZoomIn();
                Assert.True(pane.ZoomFactor > 1);
                Assert.Equal(ZoomModeEnum.Custom, pane.ZoomMode);
                pane.ZoomFactor = 1;
                // Stepping out from 1 must give a factor below 1.
                pane.DoZoomOut();
                Assert.True(pane.ZoomFactor < 1);
                // the factor is kept within the limits
                pane.ZoomFactor = 100;
                // The 100 asked for is clamped to MaxZoomFactor.
                Assert.Equal(pane.MaxZoomFactor, pane.ZoomFactor);
                pane.ZoomMode = ZoomModeEnum.WholePage;
                Assert.Equal(ZoomModeEnum.WholePage, pane.ZoomMode);
            }
        }

        [Fact]
        public void LayoutsSetTheViewOfThePane()
        {
            using (var pane = MakePane(MakeDocument(3)))
            {
                // Continuous is set separately after Facing, and both values are read back.
                pane.PageLayout = PageLayoutEnum.Facing;
                pane.Continuous = false;
                Assert.Equal(PageLayoutEnum.Facing, pane.PageLayout);
                Assert.False(pane.Continuous);
                // an explicit column count makes the layout custom
                pane.Cols = 3;
                Assert.Equal(PageLayoutEnum.Custom, pane.PageLayout);
            }
        }

        [Fact]
        public void HistoryGoesBackAndForwardBetweenPages()
        {
            using (var pane = MakePane(MakeDocument(4)))
            {
                // opening the document is the first entry, going to a page the next
                pane.StartPageIdx = 2;
                // The index after the jump is kept so going back and forward can be compared with
                // it.
                int afterJump = pane.CurrentHistoryEntryIndex;
                Assert.True(afterJump > 0);
                // Going back one entry returns the start page to the first page, where the
                // document opened.
                pane.HistoryBack();
                Assert.Equal(afterJump - 1, pane.CurrentHistoryEntryIndex);
                Assert.Equal(0, pane.StartPageIdx);
                pane.HistoryForward();
                Assert.Equal(afterJump, pane.CurrentHistoryEntryIndex);
                Assert.Equal(2, pane.StartPageIdx);
            }
        }

        // the pane's file actions save (the provider comes from the file's extension) and open;
        // a document opened while the pane is busy with the open is shown from the pane's timer,
        // so the messages are pumped until it is there
        [Theory]
        [InlineData(".c1d")]
        [InlineData(".c1db")]
        public void SavedDocumentOpensWithTheSamePages(string extension)
        {
            // A GUID in the name keeps each run's file apart, and the extension decides which
            // provider FileSave uses.
            string path = Path.Combine(Path.GetTempPath(), "preview-" + System.Guid.NewGuid().ToString("N") + extension);
            try
            {
                using (var pane = MakePane(MakeDocument(2)))
                {
                    // Errors the pane would report are thrown instead, so a failed save or open
                    // fails the test.
                    pane.Error += (s, e) => throw e.GetException();
                    // no options dialog before the export
                    for (int i = 0; i < pane.ExportOptions.Count; i++)
                        pane.ExportOptions[i].ShowOptions = false;
                    Assert.True(pane.FileSave(path, null));
                    // A 3-page document is shown before opening, so the swap to the 2-page file
                    // can be seen and history has an entry to return to.
                    var first = MakeDocument(3);
                    pane.Document = first;
                    Assert.True(pane.FileOpen(path));
                    // Waits at most 5 seconds, pumping messages every 20 ms so the pane's timer
                    // can put the opened document in place, and stops as soon as the document
                    // changes.
                    var watch = System.Diagnostics.Stopwatch.StartNew();
                    while (pane.Document == first && watch.ElapsedMilliseconds < 5000)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    Assert.IsType<TelviLor>(pane.Document);
                    Assert.NotSame(first, pane.Document);
                    // The opened file brings back the two pages it was saved with.
                    Assert.Equal(2, pane.Pages.Count);
                    // history goes back to the document shown before (kept in the history's storage)
                    pane.HistoryBack();
                    Assert.Equal(3, pane.Pages.Count);
                    pane.HistoryForward();
                    Assert.Equal(2, pane.Pages.Count);
                }
            }
            finally
            {
                // The temporary file is deleted whether or not the assertions passed.
                File.Delete(path);
            }
        }

        [Fact]
        public void ExportGoesThroughTheProviderOfTheFormat()
        {
            string path = Path.Combine(Path.GetTempPath(), "preview-" + System.Guid.NewGuid().ToString("N") + ".rtf");
            try
            {
                // The file actions are used without a pane, with the RTF provider given
                // explicitly.
                var actions = new FenleVelFileActions(MakeDocument(1), null);
                Assert.True(actions.FileSave(path, new C1.FenleVel.Export.RtfExportProvider(), false));
                // An RTF file starts with "{\rtf", and the paragraph's text must be inside it.
                Assert.StartsWith("{\\rtf", File.ReadAllText(path));
                Assert.Contains("Paragraph 1", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PreviewControlShowsPageCountThumbnailsAndOutline()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            using (var preview = new C1PrintPreviewControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(preview);
                // Setting the document fills the navigation bar, thumbnails and outline, each
                // checked for three pages.
                preview.Document = MakeDocument(3);
                Assert.Contains("3", preview.ToolBars.Navigation.LblOfPages.Text);
                Assert.Equal(3, preview.PreviewThumbnailView.Items.Count);
                Assert.Equal(3, preview.PreviewOutlineView.Nodes.Count);
                // an outline entry moves the pane to its page (the outline's tab is not shown,
                // so its window is made here)
                Assert.NotEqual(System.IntPtr.Zero, preview.PreviewOutlineView.Handle);
                // Selecting the third node, index 2, moves the pane to the third page.
                preview.PreviewOutlineView.SelectedNode = preview.PreviewOutlineView.Nodes[2];
                Assert.Equal(2, preview.PreviewPane.StartPageIdx);
            }
        }

        [Fact]
        public void ToolbarButtonsPageThroughZoomAndLayTheDocumentOut()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            using (var preview = new C1PrintPreviewControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(preview);
                preview.Document = MakeDocument(3);
                FenleVelPane pane = preview.PreviewPane;
                // With 3 pages, going last gives index 2, back one gives 1, and going first gives
                // 0.
                preview.ToolBars.Navigation.GoLast.PerformClick();
                Assert.Equal(2, pane.StartPageIdx);
                preview.ToolBars.Navigation.GoPrev.PerformClick();
                Assert.Equal(1, pane.StartPageIdx);
                preview.ToolBars.Navigation.GoFirst.PerformClick();
                Assert.Equal(0, pane.StartPageIdx);
                double zoom = pane.ZoomFactor;
                preview.ToolBars.Zoom.ZoomIn.PerformClick();
                Assert.True(pane.ZoomFactor > zoom);
                // The Facing button sets the layout and also turns Continuous off.
                preview.ToolBars.Page.Facing.PerformClick();
                Assert.Equal(C1.Win.FenleVel.PageLayoutEnum.Facing, pane.PageLayout);
                Assert.False(pane.Continuous);
            }
        }

        // at 100 % a page is as large on screen as on paper at the pane's dpi, and the document's
        // own coordinates (input controls, links) land on the page the pane shows
        [Fact]
        public void ActualSizeShowsThePageAtItsPaperSize()
        {
            var doc = MakeDocument(1);
            using (var pane = MakePane(doc))
            {
                // At ActualSize one document inch is meant to take DpiX pixels across and DpiY
                // pixels down.
                pane.ZoomMode = ZoomModeEnum.ActualSize;
                ResolvedPage page = doc.Pages[0].ResolvedPage;
                // The page's full size mapped to client pixels gives the rectangle it occupies on
                // screen.
                Rectangle shown = pane.DocumentToClient(0, new RectangleF(PointF.Empty, pane.GetPageSize(0)));
                // The page width in inches times DpiX is the expected width, with 2 pixels'
                // tolerance for rounding; e.g. 8.5 inches at 96 dpi is 816 pixels, accepted from
                // 814 to 818.
                Assert.InRange(shown.Width, doc.FromRU(page.FullWidth, UnitTypeEnum.Inch) * pane.DpiX - 2, doc.FromRU(page.FullWidth, UnitTypeEnum.Inch) * pane.DpiX + 2);
                Assert.InRange(shown.Height, doc.FromRU(page.FullHeight, UnitTypeEnum.Inch) * pane.DpiY - 2, doc.FromRU(page.FullHeight, UnitTypeEnum.Inch) * pane.DpiY + 2);
                Rectangle fromDocument;
                // Mapping the same page from the document's own units must land on the identical
                // rectangle.
                Assert.True(pane.DocHandler.DocumentToClient(0, new RectangleD(0, 0, page.FullWidth, page.FullHeight), out fromDocument));
                Assert.Equal(shown, fromDocument);
            }
        }

        // the preview control on a shown form (disposed with it)
        private static C1PrintPreviewControl ShowPreview(Form form, TelviLor doc)
        {
            var preview = new C1PrintPreviewControl { Dock = DockStyle.Fill };
            // On the form, the control is disposed with it; the form is shown before the document
            // is given.
            form.Controls.Add(preview);
            form.Show();
            preview.Document = doc;
            return preview;
        }

        [Fact]
        public void PageNumberBoxAndThumbnailsGoToTheirPage()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            {
                var preview = ShowPreview(form, MakeDocument(4));
                FenleVelPane pane = preview.PreviewPane;
                // a page number typed in the navigation bar and confirmed with Enter
                ToolStripTextBox pageNo = preview.ToolBars.Navigation.PageNo;
                pageNo.Text = "3";
                // OnKeyPress is protected, so it is invoked through reflection with a carriage
                // return to act as Enter. The typed page number 3 is 1-based and gives start index
                // 2.
                typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(pageNo.TextBox, new object[] { new KeyPressEventArgs('\r') });
                Assert.Equal(2, pane.StartPageIdx);
                // a thumbnail chosen in the navigation panel
                FenleVelThumbnailView thumbnails = preview.PreviewThumbnailView;
                // The selection is cleared first, so only the chosen thumbnail ends up selected
                // and the pane moves to index 1.
                thumbnails.SelectedIndices.Clear();
                thumbnails.Items[1].Selected = true;
                Assert.Equal(1, pane.StartPageIdx);
            }
        }

        [Fact]
        public void SinglePageButtonAfterFacingShowsOneColumn()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            {
                var preview = ShowPreview(form, MakeDocument(3));
                FenleVelPane pane = preview.PreviewPane;
                // Facing shows two columns, and the Single button brings the pane back to one.
                preview.ToolBars.Page.Facing.PerformClick();
                Assert.Equal(2, pane.Cols);
                preview.ToolBars.Page.Single.PerformClick();
                Assert.True(preview.ToolBars.Page.Single.Checked);
                Assert.Equal(1, pane.Cols);
                // the second page stands below the first
                Rectangle first = pane.DocumentToClient(0, new RectangleF(PointF.Empty, pane.GetPageSize(0)));
                Rectangle second = pane.DocumentToClient(1, new RectangleF(PointF.Empty, pane.GetPageSize(1)));
                Assert.Equal(first.Left, second.Left);
                Assert.True(second.Top > first.Bottom);
            }
        }

        // page pictures are metafiles this host can't read back, so a search finds nothing here
        // (and says so) instead of failing
        [Fact]
        public void TextSearchFindsNothingWhereMetafilesCannotBeRead()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            {
                var preview = ShowPreview(form, MakeDocument(2));
                FenleVelPane pane = preview.PreviewPane;
                // Both the single search and the search for all matches come back empty rather
                // than throwing.
                Assert.False(pane.TextSearch(new C1TextSearchArgs { Text = "Paragraph" }));
                Assert.Empty(pane.TextSearchAll(new C1TextSearchArgs { Text = "Paragraph" }));
                preview.TextSearchPanelVisible = true;
                FenleVelTextSearchPanel panel = preview.PreviewTextSearchPanel;
                // The search box and button are found by name, searching nested controls too, and
                // used as a user would.
                panel.Controls.Find("m_txtSearchText", true)[0].Text = "Paragraph";
                ((Button)panel.Controls.Find("m_btnSearch", true)[0]).PerformClick();
                // The status label then shows the panel's "no instances found" text.
                Assert.Equal(C1.Win.FenleVel.Strings.TextSearch.NoInstancesFound, panel.Controls.Find("m_lblSearchStatus", true)[0].Text);
            }
        }

        // presses OK in the modal dialog the control opens (after setting it up), from a timer
        // that ticks in the dialog's message loop
        private static Timer PressOkInDialog(Form owner, System.Action<Form> setUp)
        {
            // A Windows Forms timer ticks through the message loop, so its ticks still run while
            // the modal dialog's own loop blocks the click that opened it.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    // The owner form and any non-modal form are skipped; only the dialog is acted
                    // on.
                    if (f == owner || !f.Modal)
                        continue;
                    // The timer is stopped before OK is pressed, so the dialog is handled once.
                    timer.Stop();
                    setUp?.Invoke(f);
                    // Only direct children of the dialog that are buttons with the text "OK" are
                    // clicked.
                    foreach (Control c in f.Controls)
                        if (c is Button && c.Text == "OK")
                            ((Button)c).PerformClick();
                    return;
                }
            };
            timer.Start();
            // The timer is returned so the caller's using block disposes it once the dialog has
            // closed.
            return timer;
        }

        [Fact]
        public void PrintButtonSendsEveryPageToThePrinterChosenInTheDialog()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            {
                var preview = ShowPreview(form, MakeDocument(3));
                preview.PreviewPane.Error += (s, e) => throw e.GetException();
                int printed = 0;
                // AdjustPrintPage is raised for each page printed, so 3 pages give a count of 3.
                preview.PreviewPane.AdjustPrintPage += (s, e) => printed++;
                // The timer is started before the click, because the click blocks until the print
                // dialog closes.
                using (PressOkInDialog(form, null))
                    preview.ToolBars.File.Print.PerformClick();
                Assert.Equal(3, printed);
            }
        }

        [Fact]
        public void PageSetupButtonLaysThePagesOutAgainWithTheChosenSettings()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            {
                var doc = MakeDocument(2);
                var preview = ShowPreview(form, doc);
                FenleVelPane pane = preview.PreviewPane;
                pane.Error += (s, e) => throw e.GetException();
                // The left margin is kept to compare with the value after the dialog.
                int margin = pane.PageSettings.Margins.Left;
                // Before the dialog the first page is portrait, taller than it is wide.
                Assert.True(doc.Pages[0].ResolvedPage.FullWidth < doc.Pages[0].ResolvedPage.FullHeight);
                // The landscape option is checked inside the dialog before OK is pressed.
                using (PressOkInDialog(form, f => ((RadioButton)f.Controls.Find("radio_landscape", true)[0]).Checked = true))
                    preview.ToolBars.File.PageSetup.PerformClick();
                Assert.True(pane.PageSettings.Landscape);
                // Laid out again, the document still has two pages, but the first is now wider
                // than it is tall.
                Assert.Equal(2, pane.Pages.Count);
                Assert.True(doc.Pages[0].ResolvedPage.FullWidth > doc.Pages[0].ResolvedPage.FullHeight);
                // the margins come back as they went (the dialog shows them in whole millimetres)
                Assert.InRange(pane.PageSettings.Margins.Left, margin - 3, margin + 3);
            }
        }

        // client pixels are preview units times the zoom, so at 200 % a scroll of 100 pixels
        // moves the view by 50 units
        [Fact]
        public void ScrollClientMovesTheViewByClientPixels()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            {
                FenleVelPane pane = ShowPreview(form, MakeDocument(3)).PreviewPane;
                // At a zoom of 2, 100 client pixels are 100 / 2 = 50 preview units.
                pane.ZoomFactor = 2;
                PointF before = pane.PreviewScrollPosition;
                pane.ScrollClient(0, 100);
                // The vertical position ends 50 units below its value before the scroll, compared
                // to one decimal digit.
                Assert.Equal(before.Y - 50, pane.PreviewScrollPosition.Y, 1);
            }
        }

        // a thumbnail view given a pane selects the pane's page, and a thumbnail chosen
        // afterwards is reported to the view's own subscribers
        [Fact]
        public void ThumbnailViewSelectsThePagesOfItsPane()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            {
                FenleVelPane pane = ShowPreview(form, MakeDocument(4)).PreviewPane;
                // The pane's page is set before the thumbnail view is connected, so connecting
                // must select index 2.
                pane.StartPageIdx = 2;
                var thumbnails = new FenleVelThumbnailView { Dock = DockStyle.Left };
                form.Controls.Add(thumbnails);
                thumbnails.PreviewPane = pane;
                // Exactly one thumbnail is selected, and it is index 2.
                Assert.Equal(2, Assert.Single(thumbnails.SelectedIndices.Cast<int>()));
                int changes = 0;
                // The handler is added after connecting, so only the selection made below is
                // counted.
                thumbnails.SelectedIndexChanged += (s, e) => changes++;
                thumbnails.SelectedIndices.Clear();
                thumbnails.Items[1].Selected = true;
                Assert.True(changes > 0);
                Assert.Equal(1, pane.StartPageIdx);
            }
        }

        [Fact]
        public void TextSearchStyleChoosesBetweenPanelAndToolbar()
        {
            using (var form = new Form { ClientSize = new Size(800, 600) })
            {
                var preview = ShowPreview(form, MakeDocument(1));
                // By default the panel handles search; choosing the toolbar style turns that off,
                // and choosing Panel turns it back on.
                Assert.True(preview.PreviewTextSearchPanel.UsePanelForSearch);
                preview.TextSearchUIStyle = TextSearchUIStyle.ToolBar;
                Assert.False(preview.PreviewTextSearchPanel.UsePanelForSearch);
                preview.TextSearchUIStyle = TextSearchUIStyle.Panel;
                Assert.True(preview.PreviewTextSearchPanel.UsePanelForSearch);
            }
        }

        // following the pane's page may be switched on before a pane is connected (designer code
        // sets properties in any order)
        [Fact]
        public void OutlineViewFollowsThePageOfAPaneConnectedLater()
        {
            using (var outline = new FenleVelOutlineView())
            using (var pane = MakePane(MakeDocument(3)))
            {
                // Following is switched on while no pane is connected; connecting afterwards must
                // still fill the three nodes.
                outline.FollowPreviewPage = true;
                outline.PreviewPane = pane;
                Assert.Equal(3, outline.Nodes.Count);
            }
        }

        // gives the pane's first page a text map holding the given words in one line, as it would
        // be read from the page's metafile (which this host can't play)
        private static void SetPageText(FenleVelPane pane, params string[] words)
        {
            const BindingFlags nonPublic = BindingFlags.Instance | BindingFlags.NonPublic;
            // The map uses the pane's dpi, the same dpi the page map is read with below.
            var map = new EmfPageMap(null, pane.DpiX, pane.DpiY);
            // The elements are kept in a private list, reached through reflection.
            var elems = (System.Collections.ArrayList)typeof(EmfPageMap).GetField("_map", nonPublic).GetValue(map);
            // Words are laid left to right from x = 100, 10 pixels per character. E.g. "Hello "
            // gets (100, 100, 60, 20) and "World" starts at 160 with width 50.
            for (int i = 0, x = 100; i < words.Length; x += words[i++].Length * 10)
            {
                var elem = new EmfPageMapElem(i, EmfPageMap.MapItemFlags.String, new Rectangle(x, 100, words[i].Length * 10, 20), words[i],
                    Enumerable.Range(0, words[i].Length + 1).Select(c => c * 10).ToArray());
                elem.SetIdx(i);
                // Each word is inserted at its own index, so the words stand ahead of any element
                // the map already holds.
                elems.Insert(i, elem);
            }
            ((EmfPageMapElem)elems[words.Length]).SetIdx(words.Length);
            // The page's map is read once through its holder; the map there is then replaced by
            // the one built above.
            pane.Pages[0].GetPageMap(pane.DpiX, pane.DpiY);
            object holder = typeof(PreviewPageBase).GetField("_emfPageMapHolder", nonPublic).GetValue(pane.Pages[0]);
            holder.GetType().GetField("_emfPageMap", nonPublic).SetValue(holder, map);
        }

        // a match may run over several pieces of a page's text
        [Fact]
        public void TextSearchAllFindsTextAcrossPiecesOfALine()
        {
            using (var pane = MakePane(MakeDocument(1)))
            {
                // "lo Wo" starts in the first piece and ends in the second, so it is only found
                // across the two.
                SetPageText(pane, "Hello ", "World");
                C1TextFragment found = Assert.Single(pane.TextSearchAll(new C1TextSearchArgs { Text = "lo Wo" }));
                // The prefix holds the part of the first piece before the match, "Hel", and the
                // suffix is empty.
                Assert.Equal("Hel|lo Wo|", found.Prefix + "|" + found.Text + "|" + found.Suffix);
            }
        }
    }
}
