using System.Drawing;
using System.Linq;
using System.Text;
using C1.FenleVel;
using C1.FenleVel.BarCode;
using Xunit;

namespace C1.Tests
{
	public class DocumentGenerationTests
	{
		// the text lines of a page, in the order its fragments give them
		internal static string[] Lines(C1Page page)
		{
			return page.GetTextRunInfos(72, null).Select(r => r.Text.Trim()).Where(t => t.Length > 0).ToArray();
		}

		internal static string PageText(C1Page page)
		{
			return string.Join("|", Lines(page));
		}

		[Fact]
		public void GeneratedDocumentSplitsTextAndTablesResolvesTagsTocIndexAndLinks()
		{
			var doc = new TelviLor();
			doc.PageLayout.PageHeader = new RenderText("Page [PageNo] of [PageCount]");
			var toc = new RenderToc();
			doc.Body.Children.Add(toc);
			var title = new RenderText("Title");
			title.Anchors.Add(new C1Anchor("top"));
			doc.Body.Children.Add(title);
			var sb = new StringBuilder();
			for (int i = 0; i < 120; i++)
				sb.AppendLine("Line " + i);
			doc.Body.Children.Add(new RenderText(sb.ToString()));
			var para = new RenderParagraph();
			para.Content.AddText("Back to ");
			para.Content.AddText("top").Hyperlink = new C1Hyperlink("top");
			doc.Body.Children.Add(para);
			var table = new RenderTable();
			table.Cells[0, 0].Text = "Head";
			table.Cells[0, 0].SpanCols = 2;
			for (int r = 1; r <= 100; r++)
			{
				table.Cells[r, 0].Text = "R" + r;
				table.Cells[r, 1].Text = "V" + r;
			}
			table.RowGroups[0, 1].Header = TableHeaderEnum.Page;
			doc.Body.Children.Add(table);
			toc.AddItem("Table", table);
			var bmp = new Bitmap(20, 20);
			bmp.SetResolution(96, 96); // Mono makes in-memory bitmaps with 0 dpi
			var image = new RenderImage(bmp);
			doc.Body.Children.Add(image);
			var area = new RenderArea();
			area.Children.Add(new RenderText("InArea"));
			doc.Body.Children.Add(area);
			var rect = new RenderRectangle(new Unit("2cm"), new Unit("1cm"));
			doc.Body.Children.Add(rect);
			var barcode = new RenderBarCode(BarCodeEnum.Code39) { Text = "ABC123" };
			doc.Body.Children.Add(barcode);
			var index = new RenderIndex();
			index.Entries.Add(new IndexEntry("Title", new C1LinkTargetDocumentLocation(title)));
			doc.Body.Children.Add(index);

			Assert.True(doc.Generate());

			int n = doc.Pages.Count;
			Assert.True(n >= 4);
			for (int i = 0; i < n; i++)
				Assert.Equal("Page " + (i + 1) + " of " + n, Lines(doc.Pages[i])[0]);
			// the long text starts on page 1 and goes on on the next pages, each line once
			var lines = doc.Pages.Cast<C1Page>().Select(Lines).ToList();
			var pageOf = Enumerable.Range(0, 120).Select(i => lines.FindIndex(l => l.Contains("Line " + i))).ToList();
			Assert.Equal(0, pageOf[0]);
			Assert.True(pageOf.Last() > 0);
			Assert.Equal(pageOf.OrderBy(i => i), pageOf);
			// the table splits between rows and its header row starts each of its pages, above the rows
			var tablePages = doc.Pages.Cast<C1Page>().Where(p => Lines(p).Any(l => l.StartsWith("R"))).ToList();
			Assert.True(tablePages.Count >= 2);
			Assert.Contains("R1", Lines(tablePages[0]));
			Assert.Contains("R100", Lines(tablePages.Last()));
			foreach (var p in tablePages)
			{
				var runs = p.GetTextRunInfos(72, null);
				var head = runs.Single(r => r.Text.Trim() == "Head");
				Assert.True(runs.Where(r => r.Text.Trim().StartsWith("R")).All(r => r.Rectangle.Y > head.Rectangle.Y));
			}
			// the TOC entry shows the page the table starts on, the index the page of its occurrence
			int tablePage = tablePages[0].PageNo;
			Assert.Contains("Table|" + tablePage, PageText(doc.Pages[0]));
			Assert.Contains("Title|,|1", PageText(doc.Pages[n - 1]));
			// each object got its fragment, the image with its own size
			var imageFrag = image.Fragments.Cast<RenderFragment>().Single();
			Assert.True(imageFrag.Bounds.Width > 0 && imageFrag.Bounds.Width < 1000);
			Assert.NotEmpty(area.Fragments);
			Assert.NotEmpty(rect.Fragments);
			Assert.NotEmpty(barcode.Fragments);
			// the hyperlink in the paragraph leads to the anchored title on page 1
			var link = doc.Pages.Cast<C1Page>().SelectMany(p => p.GetHyperlinks()?.Cast<C1HyperlinkInfo>() ?? Enumerable.Empty<C1HyperlinkInfo>()).Single(h => h.Hyperlink.LinkTarget is C1LinkTargetAnchor);
			Assert.Equal(0, link.Hyperlink.LinkTarget.GetDocumentLocation(-1, doc).PageIndex);
		}

		[Fact]
		public void TocItemAndIndexEntryWhoseTargetIsOutsideTheDocumentHaveNoPage()
		{
			var doc = new TelviLor();
			var outside = new RenderText("never added");
			var toc = new RenderToc();
			toc.AddItem("Lost", outside);
			doc.Body.Children.Add(toc);
			var index = new RenderIndex();
			index.Entries.Add(new IndexEntry("Lost", new C1LinkTargetDocumentLocation(outside)));
			doc.Body.Children.Add(index);
			Assert.True(doc.Generate());
			string text = PageText(doc.Pages[0]);
			// the TOC shows "???" for the page, the index lists the entry without one
			Assert.Equal("Lost|???|L|Lost", text);
		}
	}
}
