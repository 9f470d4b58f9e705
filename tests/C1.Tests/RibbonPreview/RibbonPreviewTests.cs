/*
 * Builds C1RibbonPreview controls over generated documents and works them through their ribbon,
 * toolbar, status bar, context menu and side panels. MakePreview gives a control without a form,
 * which is enough for clicks made through PerformClick. ShowInForm docks the control in a shown
 * form for the tests that need real layout, real mouse input or a modal dialog. The checks read
 * internal buttons, labels and panels to confirm that the pane's page, zoom, layout and busy state
 * show back in the ribbon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.FenleVel;
using C1.Win.FenleVel;
using C1.Win.Ribbon;
using C1.Win.RibbonPreview;
using Xunit;

namespace C1.Tests
{
    // The ribbon preview on a generated document: each button changes the pane as its action
    // says, and the pane's state shows back in the ribbon, toolbar and status bar.
    public class RibbonPreviewTests
    {
        // a generated document of one paragraph per page, shown in a ribbon preview
        private static C1RibbonPreview MakePreview(int pageCount)
        {
            // Every paragraph after the first starts with a page break, so pageCount paragraphs
            // give pageCount pages.
            var doc = new TelviLor();
            for (int i = 0; i < pageCount; i++)
                doc.Body.Children.Add(new RenderText("Paragraph " + (i + 1)) { BreakBefore = i > 0 ? BreakEnum.Page : BreakEnum.None });
            // The document is generated before it is assigned, so the pane has its pages at once.
            doc.Generate();
            return new C1RibbonPreview { Size = new Size(900, 700), Document = doc };
        }

        // a ribbon preview of a generated document, filling the form, which is shown
        private static C1RibbonPreview ShowInForm(Form form, int pageCount)
        {
            C1RibbonPreview rp = MakePreview(pageCount);
            rp.Dock = DockStyle.Fill;
            form.Controls.Add(rp);
            // Show and DoEvents let the form create its handles and run layout before the test
            // measures anything.
            form.Show();
            Application.DoEvents();
            return rp;
        }

        /// <summary>
        /// Clicks go through the element's ribbon item as a RibbonButton; an element whose item is
        /// of any other type throws here.
        /// </summary>
        private static void Click(BasePreviewElement element)
        {
            ((RibbonButton)element.RibbonItem).PerformClick();
        }

        [Fact]
        public void LaysOutInAFormOfOrdinarySizeAndShowsThePageCount()
        {
            using (var form = new Form { Size = new Size(800, 600) })
            {
                C1RibbonPreview rp = ShowInForm(form, 3);
                Assert.Equal(form.ClientSize, rp.Size);
                // The count label carries a leading space, so it reads as " of 3" after the page
                // box.
                Assert.Equal(" of 3", rp._tbPageCountLabel.Text);
                // the ribbon and the status bar take the preview's width, the pane the room between them
                Assert.Equal(rp.Width, rp._rpcRibbon.Width);
                Assert.True(rp.PreviewPane.Height > 0 && rp.PreviewPane.Bottom <= rp.Height);
            }
        }

        [Fact]
        public void ReducedGroupsOnANarrowFormKeepTheirCaptions()
        {
            using (var form = new Form { Size = new Size(1000, 600) })
            {
                C1RibbonPreview rp = ShowInForm(form, 5);
                // Reduced groups are those whose sizing is neither Full nor Collapsed. The
                // 1000-wide form is expected to leave at least one of them.
                var reduced = rp._rpcRibbon.Tabs[0].Groups.Cast<RibbonGroup>().Select(g => g.XRibbonGroup)
                    .Where(g => g.Sizing != GroupSizing.Full && g.Sizing != GroupSizing.Collapsed).ToArray();
                Assert.NotEmpty(reduced);
                foreach (XRibbonGroup g in reduced)
                {
                    Assert.Equal(g.Text, g.LabelElement.GetValue());
                    Rectangle caption = rp._rpcRibbon.GetBounds(g.LabelElement);
                    Assert.True(caption.Height > 0 && caption.Width > 0, g.Text);
                }
            }
        }

        [Fact]
        public void TopToolBarShowsItsItemsWithTheMinimizedRibbonAndTakesClicks()
        {
            using (var form = new Form { Size = new Size(1090, 450) })
            {
                C1RibbonPreview rp = ShowInForm(form, 5);
                C1Ribbon ribbon = rp._rpcRibbon;
                // with the ribbon expanded the toolbar holds only its minimize button: the page
                // box is hidden, and its edit control with it
                Assert.False(rp._tbPageNumberBox.Visible);
                Assert.False(rp._tbPageNumberBox.TextBox.Visible);
                // Minimizing the ribbon shows the toolbar's page box and its edit control.
                ribbon.Minimized = true;
                Application.DoEvents();
                Assert.True(rp._tbPageNumberBox.TextBox.Visible);
                Rectangle next = ribbon.GetBounds(rp._tbNextPageButton.XRibbonElement);
                // Clicks with real input at the centre of the Next button's bounds. For example,
                // bounds at X 400 with width 20 give X 410 before the conversion to screen
                // coordinates.
                XInput.Click(ribbon.PointToScreen(new Point(next.X + next.Width / 2, next.Y + next.Height / 2)));
                // StartPageIdx is zero-based, so index 1 is the second page.
                Assert.Equal(1, rp.PreviewPane.StartPageIdx);
                ribbon.Minimized = false;
                Application.DoEvents();
                Assert.False(rp._tbPageNumberBox.TextBox.Visible);
            }
        }

        [Fact]
        public void ShowsTheDocumentWithTheRibbonGroups()
        {
            // Without a form, the control is disposed by the using block.
            using (var rp = MakePreview(3))
            {
                Assert.Equal(3, rp.PreviewPane.Pages.Count);
                Assert.Equal(new[] { "Document", "Page", "Navigation", "Zoom", "Tools" },
                    new[] { rp.Groups.Document.Text, rp.Groups.Page.Text, rp.Groups.Navigation.Text, rp.Groups.Zoom.Text, rp.Groups.Tools.Text });
                Assert.Equal(5, rp._rpcRibbon.Tabs[0].Groups.Count);
                Assert.Equal("1", rp._tbPageNumberBox.Text);
                Assert.Equal(" of 3", rp._tbPageCountLabel.Text);
                // The Export element is not shown in the quick access toolbar.
                Assert.False(rp.ToolBar.Export.ShowInQat);
            }
        }

        [Fact]
        public void PageButtonsMoveThroughTheDocument()
        {
            using (var rp = MakePreview(4))
            {
                var pane = rp.PreviewPane;
                // On the first page, First is disabled.
                Assert.False(rp._tbFirstPageButton.Enabled);
                Click(rp.ToolBar.NextPage);
                Assert.Equal(1, pane.StartPageIdx);
                // The page box is one-based: index 1 shows "2".
                Assert.Equal("2", rp._tbPageNumberBox.Text);
                Click(rp.ToolBar.LastPage);
                Assert.Equal(3, pane.StartPageIdx);
                // On the last page, Next is disabled.
                Assert.False(rp._tbNextPageButton.Enabled);
                Click(rp.ToolBar.PrevPage);
                Assert.Equal(2, pane.StartPageIdx);
                Click(rp.ToolBar.FirstPage);
                Assert.Equal(0, pane.StartPageIdx);
            }
        }

        [Fact]
        public void PageNumberBoxGoesToTheTypedPageWithinTheDocument()
        {
            using (var rp = MakePreview(4))
            {
                rp._tbPageNumberBox.Text = "3";
                // CommitPageNumber reads the typed, one-based number: "3" goes to index 2.
                rp.CommitPageNumber(rp._tbPageNumberBox);
                Assert.Equal(2, rp.PreviewPane.StartPageIdx);
                // past the end the box goes to the last page and shows it
                rp._tbPageNumberBox.Text = "99";
                rp.CommitPageNumber(rp._tbPageNumberBox);
                Assert.Equal(3, rp.PreviewPane.StartPageIdx);
                Assert.Equal("4", rp._tbPageNumberBox.Text);
            }
        }

        [Fact]
        public void DisablingThePreviousPageElementLeavesFirstPageEnabled()
        {
            using (var rp = MakePreview(3))
            {
                rp.PreviewPane.StartPageIdx = 2;
                // Disabling the PrevPage element disables only its own button; First stays
                // enabled.
                rp.ToolBar.PrevPage.Enabled = false;
                Assert.False(rp._tbPrevPageButton.Enabled);
                Assert.True(rp._tbFirstPageButton.Enabled);
            }
        }

        [Fact]
        public void ZoomButtonsAndTrackBarZoomThePane()
        {
            using (var rp = MakePreview(1))
            {
                var pane = rp.PreviewPane;
                pane.ZoomFactor = 1;
                Click(rp.ContextMenu.ZoomIn);
                double zoomedIn = pane.ZoomFactor;
                Assert.True(zoomedIn > 1);
                // The track bar and status button show the factor as a rounded percent; for
                // example, 1.25 shows as 125.
                int percent = (int)System.Math.Round(zoomedIn * 100);
                Assert.Equal(percent, rp._zoomTrackBar.Value);
                // The status button pads the percent with three leading spaces.
                Assert.Equal(string.Format("   {0}%", percent), rp._sbZoomLevelButton.Text);
                Click(rp.ContextMenu.ZoomOut);
                Assert.True(pane.ZoomFactor < zoomedIn);
                // Setting the track bar to 150 sets a factor of 1.5.
                rp._zoomTrackBar.Value = 150;
                Assert.Equal(1.5, pane.ZoomFactor, 2);
            }
        }

        [Fact]
        public void ZoomLevelButtonOpensTheZoomDialogWhichAppliesItsSettings()
        {
            // The timer polls every 50 ms for the dialog, which is modal.
            using (var form = new Form { Size = new Size(800, 600) })
            using (var timer = new Timer { Interval = 50 })
            {
                C1RibbonPreview rp = ShowInForm(form, 3);
                var pane = rp.PreviewPane;
                pane.ZoomFactor = 1;
                Exception failure = null;
                bool seen = false;
                // the dialog is modal: it is driven and closed from a timer while it is open
                timer.Tick += (s, e) =>
                {
                    ZoomDialog dialog = Application.OpenForms.OfType<ZoomDialog>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    timer.Stop();
                    seen = true;
                    try
                    {
                        Assert.Equal(rp.ZoomDialogStrings.DialogCaption, dialog.Text);
                        // Collects the dialog's controls and their direct children, one level
                        // deep, to find the inputs.
                        Control[] all = dialog.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).ToArray();
                        var zoom = all.OfType<NumericUpDown>().First();
                        Assert.Equal(100, zoom.Value);
                        // Each setting in the dialog is applied to the pane as soon as it changes.
                        all.OfType<RadioButton>().Single(r => r.Text == rp.ZoomDialogStrings.FitWidthOption).PerformClick();
                        Assert.Equal(ZoomModeEnum.PageWidth, pane.ZoomMode);
                        zoom.Value = 150;
                        Assert.Equal(1.5, pane.ZoomFactor, 2);
                        all.OfType<CheckBox>().Single(c => c.Text == rp.ZoomDialogStrings.FacingPagesCheck).Checked = true;
                        Assert.Equal(PageLayoutEnum.Facing, pane.PageLayout);
                    }
                    catch (Exception ex)
                    {
                        // A failed assert is kept and rethrown after the dialog closes, so the
                        // Cancel click still runs and ends the modal loop.
                        failure = ex;
                    }
                    ((Button)dialog.CancelButton).PerformClick();
                };
                timer.Start();
                // This call returns only when the dialog has closed.
                Click(rp.StatusBar.ZoomLevel);
                Assert.True(seen);
                if (failure != null)
                    throw failure;
                // Cancel does not undo the settings applied while the dialog was open: the zoom
                // stays at 150%.
                Assert.Equal("   150%", rp._sbZoomLevelButton.Text);
                // The facing layout shows as the two-page button or its continuous variant,
                // depending on pane.Continuous.
                Assert.True(pane.Continuous ? rp._twoPagesContinuousButton.Pressed : rp._twoPagesButton.Pressed);
            }
        }

        [Fact]
        public void ViewButtonsSetTheLayoutAndShowWhichIsOn()
        {
            using (var rp = MakePreview(3))
            {
                var pane = rp.PreviewPane;
                // TwoUp sets the facing layout without continuous scrolling, and only its button
                // shows pressed.
                Click(rp.StatusBar.PageViewTwoUp);
                Assert.Equal(PageLayoutEnum.Facing, pane.PageLayout);
                Assert.False(pane.Continuous);
                Assert.True(rp._twoPagesButton.Pressed);
                Assert.False(rp._singlePageButton.Pressed);
                // Continuous returns the layout to Normal.
                Click(rp.StatusBar.PageViewContinuous);
                Assert.Equal(PageLayoutEnum.Normal, pane.PageLayout);
                Assert.True(pane.Continuous);
                Assert.True(rp._continuousViewButton.Pressed);
                Click(rp.StatusBar.PageViewSingle);
                Assert.False(pane.Continuous);
                Assert.True(rp._singlePageButton.Pressed);
            }
        }

        [Fact]
        public void SideBarButtonsOpenAndCloseTheirPanels()
        {
            using (var rp = MakePreview(3))
            {
                Click(rp.ToolBar.ThumbnailPanel);
                Assert.True(rp._pagesPanel.Visible);
                Assert.True(rp._tbThumbnailsButton.Pressed);
                // The thumbnails panel shows the same pane as the preview.
                Assert.Same(rp.PreviewPane, rp._previewPages.PreviewPane);
                Click(rp.ToolBar.OutlinePanel);
                Assert.True(rp._outlinePanel.Visible);
                Click(rp.ToolBar.TextSearchPanel);
                Assert.True(rp._searchPanel.Visible);
                Assert.True(rp.PreviewTextSearchPanel.DesiredVisible);
                // Clicking Thumbnails again closes its panel and releases its button.
                Click(rp.ToolBar.ThumbnailPanel);
                Assert.False(rp._pagesPanel.Visible);
                Assert.False(rp._tbThumbnailsButton.Pressed);
                // the search panel closing itself closes its side bar
                rp.PreviewTextSearchPanel.DesiredVisible = false;
                Assert.False(rp._searchPanel.Visible);
                Assert.False(rp._tbTextSearchButton.Pressed);
            }
        }

        [Fact]
        public void ExportAndPrintAreOfferedToTheUserActionFirst()
        {
            using (var rp = MakePreview(2))
            {
                var seen = new List<RibbonPreviewAction>();
                // The handler records each action and cancels it, so none of them runs.
                rp.UserAction += (s, e) => { seen.Add(e.Action); e.Cancel = true; };
                Click(rp.ToolBar.Export);
                Click(rp.ToolBar.Print);
                Click(rp.ToolBar.NextPage);
                Assert.Equal(new[] { RibbonPreviewAction.Export, RibbonPreviewAction.Print, RibbonPreviewAction.NextPage }, seen.ToArray());
                // a cancelled action leaves the pane as it was
                Assert.Equal(0, rp.PreviewPane.StartPageIdx);
            }
        }

        [Fact]
        public void BusyPaneShowsItsProgressInTheStatusBar()
        {
            using (var rp = MakePreview(2))
            {
                var pane = rp.PreviewPane;
                Assert.False(rp._sbProgressBar.Visible);
                // While the busy section is open, the progress bar shows and export is disabled;
                // disposing it restores both.
                using (new FenleVelPane.BusySection(pane))
                {
                    Assert.True(rp._sbProgressBar.Visible);
                    // A progress of 0.4 shows as 40 on the bar.
                    pane.OnLongOperation(0.4, false);
                    Assert.Equal(40, rp._sbProgressBar.Value);
                    Assert.False(rp._tbExportButton.Enabled);
                }
                Assert.False(rp._sbProgressBar.Visible);
                Assert.True(rp._tbExportButton.Enabled);
                // The pane's status text is mirrored in the status bar label.
                pane.StatusText = "Done";
                Assert.Equal("Done", rp._statusLabel.Text);
            }
        }
    }
}
