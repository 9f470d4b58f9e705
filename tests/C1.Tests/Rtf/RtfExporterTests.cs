using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using C1.ElbeLio;
using C1.ElbeLio.Objects;
using C1.FenleVel;
using C1.FenleVel.Export;
using Xunit;
using static C1.Tests.RtfContent;

namespace C1.Tests
{
	public class RtfExporterTests
	{
		// A generated document with a text, a hyperlink, a table and an image, exported through
		// the RTF provider (or the DOCX one) and read back by the engine's reader.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TelviLorExportsThroughTheWordEngine(bool docx)
		{
			TelviLor doc = new TelviLor();
			doc.Body.Children.Add(new RenderText("Report title"));
			RenderText link = new RenderText("site");
			link.Hyperlink = new C1Hyperlink(new C1LinkTargetFile("http://example.com/"));
			doc.Body.Children.Add(link);
			RenderTable table = new RenderTable();
			table.Cells[0, 0].Text = "a";
			table.Cells[1, 1].Text = "d";
			doc.Body.Children.Add(table);
			Bitmap bmp = new Bitmap(20, 10);
			bmp.SetResolution(96, 96); // Mono makes in-memory bitmaps with 0 dpi
			doc.Body.Children.Add(new RenderImage(bmp));

			ElbeLioDocument loaded = ExportAndLoad(doc, docx, null);
			List<object> all = Walk(loaded).ToList();
			Assert.Contains("Report title", Text(loaded));
			Assert.Equal("http://example.com/", all.OfType<RtfHyperlink>().Single().Target);
			RtfTable read = all.OfType<RtfTable>().Single();
			Assert.Equal("d", Text(read[1, 1].Content));
			Assert.Single(all.OfType<RtfPicture>());
		}

		// Three pages: a text and a table with red grid lines, a text after a page break that
		// ends its page, a last text; a page header and footer on each page.
		private static TelviLor MakePagedDocument()
		{
			TelviLor doc = new TelviLor();
			doc.PageLayout.PageHeader = new RenderText("Head");
			doc.PageLayout.PageFooter = new RenderText("Foot");
			doc.Body.Children.Add(new RenderText("one"));
			RenderTable table = new RenderTable();
			table.Style.GridLines.All = new LineDef("2pt", Color.Red);
			for (int r = 0; r < 2; r++)
				for (int c = 0; c < 3; c++)
					table.Cells[r, c].Text = "c" + r + c;
			table.Cells[0, 0].SpanCols = 2;
			doc.Body.Children.Add(table);
			RenderText two = new RenderText("two");
			two.BreakBefore = BreakEnum.Page;
			two.BreakAfter = BreakEnum.Page;
			doc.Body.Children.Add(two);
			doc.Body.Children.Add(new RenderText("three"));
			doc.Generate();
			return doc;
		}

		// The document exported (the pages of the range, null for all) and read back by the engine's reader.
		private static ElbeLioDocument ExportAndLoad(TelviLor doc, bool docx, OutputRange range)
		{
			MemoryStream ms = new MemoryStream();
			doc.Export(ms, docx ? new DocxExportProvider() : new RtfExportProvider(), range, false);
			ms.Position = 0;
			ElbeLioDocument loaded = new ElbeLioDocument();
			if (docx)
				loaded.LoadFromOpenXml(ms);
			else
				loaded.LoadFromRtf(ms);
			return loaded;
		}

		// The texts in order, "|" for a page break.
		private static string Pages(ElbeLioDocument loaded)
		{
			return string.Concat(Walk(loaded).Select(o => o is RtfPageBreak ? "|" : o is RtfString ? ((RtfString)o).Text : ""));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void FlowingExportKeepsPageBreaksHeaderFooterAndGridLines(bool docx)
		{
			ElbeLioDocument loaded = ExportAndLoad(MakePagedDocument(), docx, null);

			Assert.Equal("onec00c02c10c11c12|two|three", Pages(loaded));
			Assert.Equal("Head", Text(loaded.MainSection.Header));
			Assert.Equal("Foot", Text(loaded.MainSection.Footer));
			RtfTable table = Walk(loaded).OfType<RtfTable>().Single();
			foreach (RtfCell cell in new[] { table[0, 0], table[1, 1], table[1, 2] })
			{
				Assert.Equal(new[] { 2f, 2f, 2f, 2f }, new[] { cell.LeftBorderWidth, cell.TopBorderWidth, cell.RightBorderWidth, cell.BottomBorderWidth });
				Assert.Equal(Color.Red.ToArgb(), cell.RightBorderColor.ToArgb());
			}
		}

		[Fact]
		public void FlowingExportWritesTheObjectsOfTheRange()
		{
			Assert.Equal("two|three", Pages(ExportAndLoad(MakePagedDocument(), false, new OutputRange(2, 3))));
		}
	}
}
