using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using C1.ElbeLio;
using C1.ElbeLio.Objects;
using Xunit;
using static C1.Tests.RtfContent;

namespace C1.Tests
{
	public class ElbeLioDocumentTests
	{
		// A document with a paragraph holding a hyperlink, a 2x2 table and a picture, written in the given format
		// and read back by the engine's own reader.
		private static ElbeLioDocument RoundTrip(FileFormat format)
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			RtfParagraph paragraph = doc.AddParagraph("Hello engine ");
			RtfHyperlink link = new RtfHyperlink("http://example.com/");
			link.Add(new RtfString("here"));
			paragraph.Add(link);
			RtfTable table = new RtfTable(2, 2);
			for (int r = 0; r < 2; r++)
				for (int c = 0; c < 2; c++)
					table[r, c].Content.Add(doc.GetParagraph("cell" + r + c));
			doc.Add(table);
			// The document keeps the image until it is saved.
			Bitmap bmp = new Bitmap(16, 8);
			using (Graphics g = Graphics.FromImage(bmp))
				g.Clear(Color.Red);
			doc.AddPicture(bmp);

			MemoryStream ms = new MemoryStream();
			doc.Save(ms, format);
			ElbeLioDocument loaded = new ElbeLioDocument();
			ms.Position = 0;
			if (format == FileFormat.Rtf)
				loaded.LoadFromRtf(ms);
			else
				loaded.LoadFromOpenXml(ms);
			return loaded;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SavedDocumentLoadsBackWithTextTableAndPicture(bool openXml)
		{
			ElbeLioDocument loaded = RoundTrip(openXml ? FileFormat.OpenXml : FileFormat.Rtf);
			List<object> all = Walk(loaded).ToList();

			Assert.Contains("Hello engine", Text(loaded));
			RtfHyperlink link = all.OfType<RtfHyperlink>().Single();
			Assert.Equal("http://example.com/", link.Target);
			Assert.Equal("here", Text(link));

			RtfTable table = all.OfType<RtfTable>().Single();
			Assert.Equal(2, table.Rows.Count);
			Assert.Equal(2, table.ColumnCount);
			Assert.Contains("cell11", Text(table[1, 1].Content));

			RtfPicture picture = all.OfType<RtfPicture>().Single();
			Assert.Equal(new Size(16, 8), picture.Image.Size);
			Assert.Equal(Color.Red.ToArgb(), ((Bitmap)picture.Image).GetPixel(3, 3).ToArgb());
		}

		[Fact]
		public void RtfTableWithHorizontalSpanKeepsCellsInTheirColumns()
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			RtfTable table = new RtfTable(2, 3);
			for (int r = 0; r < 2; r++)
				for (int c = 0; c < 3; c++)
					table[r, c].Width = 100 + 10 * c;
			table[0, 0].SetMerged(1, 2);
			table[0, 0].Content.Add(doc.GetParagraph("wide"));
			table[0, 2].Content.Add(doc.GetParagraph("right"));
			table[1, 2].Content.Add(doc.GetParagraph("below"));
			doc.Add(table);

			MemoryStream ms = new MemoryStream();
			doc.Save(ms, FileFormat.Rtf);
			ms.Position = 0;
			ElbeLioDocument loaded = new ElbeLioDocument();
			loaded.LoadFromRtf(ms);

			RtfTable read = Walk(loaded).OfType<RtfTable>().Single();
			Assert.Equal(3, read.Rows[0].Cells.Count);
			Assert.Equal(2, read[0, 0].MergedColumns);
			Assert.Equal("right", Text(read[0, 2].Content));
			Assert.Equal("below", Text(read[1, 2].Content));
		}
	}
}
