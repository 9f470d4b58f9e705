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
			doc.Body.Children.Add(new RenderImage(new Bitmap(20, 10)));

			MemoryStream ms = new MemoryStream();
			doc.Export(ms, docx ? new DocxExportProvider() : new RtfExportProvider());
			ms.Position = 0;
			ElbeLioDocument loaded = new ElbeLioDocument();
			if (docx)
				loaded.LoadFromOpenXml(ms);
			else
				loaded.LoadFromRtf(ms);

			List<object> all = Walk(loaded).ToList();
			Assert.Contains("Report title", Text(loaded));
			Assert.Equal("http://example.com/", all.OfType<RtfHyperlink>().Single().Target);
			RtfTable read = all.OfType<RtfTable>().Single();
			Assert.Equal("d", Text(read[1, 1].Content));
			Assert.Single(all.OfType<RtfPicture>());
		}
	}
}
