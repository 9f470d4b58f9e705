using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using C1.ElbeLio;
using C1.ElbeLio.Canvas;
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

		// WordPad writes cell definitions with no \cl keyword, each just \cellx.
		[Theory]
		[InlineData("")]
		[InlineData("\\clvertalt")]
		public void RtfTableWhoseCellDefinitionsMayStartWithCellxLoads(string cl)
		{
			string def = "\\trowd\\trgaph108" + cl + "\\cellx2000" + cl + "\\cellx4000 ";
			string rtf = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\pard Before\\par "
				+ def + "\\pard\\intbl A1\\cell B1\\cell\\row "
				+ def + "\\pard\\intbl A2\\cell B2\\cell\\row \\pard After\\par}";
			ElbeLioDocument loaded = new ElbeLioDocument();
			loaded.LoadFromRtf(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(rtf)));

			Assert.Equal("BeforeA1B1A2B2After", Text(loaded));
			RtfTable table = Walk(loaded).OfType<RtfTable>().Single();
			Assert.Equal(2, table.Rows.Count);
			Assert.Equal(2, table.ColumnCount);
			Assert.Equal("B2", Text(table[1, 1].Content));
		}

		// A space after a group's closing brace is text when text follows it; between groups it
		// stays whitespace, and after a control word it delimits the word.
		[Fact]
		public void SpaceAfterAGroupIsTextOnlyWhenTextFollows()
		{
			string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}} {\colortbl;\red0\green0\blue0;}{\info{\title T} {\author A}}"
				+ @"\pard one {\b two} three\b four\b0  five\par}";
			ElbeLioDocument loaded = new ElbeLioDocument();
			loaded.LoadFromRtf(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(rtf)));
			Assert.Equal("one two threefour five", Text(loaded));
		}

		// Word writes accented letters as \'hh in the font's ANSI code page, and a Unicode escape
		// with that byte after it as the fallback for older readers.
		[Fact]
		public void RtfEscapedCharactersAreDecodedOnce()
		{
			string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\pard caf\'e9 na\u239\'efve a\tab b\par}";
			ElbeLioDocument loaded = new ElbeLioDocument();
			loaded.LoadFromRtf(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(rtf)));
			Assert.Equal("caf\u00e9 na\u00efve a\tb", Text(loaded));
		}

		[Fact]
		public void SavedRtfEscapesAccentsAndControlCharactersInHex()
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			doc.AddParagraph("caf\u00e9\r");
			MemoryStream ms = new MemoryStream();
			doc.Save(ms, FileFormat.Rtf);
			Assert.Contains(@"caf\'e9\'0d", System.Text.Encoding.ASCII.GetString(ms.ToArray()));
		}

		// The space that ends \par is read on its own before \page.
		[Fact]
		public void PageBreakAfterASpaceIsReadOnce()
		{
			string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\pard a\par \page b\par}";
			ElbeLioDocument loaded = new ElbeLioDocument();
			loaded.LoadFromRtf(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(rtf)));
			Assert.Single(Walk(loaded).OfType<RtfPageBreak>());
		}

		// The body of a DOCX saved from the document.
		private static string DocumentXml(ElbeLioDocument doc)
		{
			MemoryStream ms = new MemoryStream();
			doc.Save(ms, FileFormat.OpenXml);
			ms.Position = 0;
			using (C1.Zip.C1ZipFile zip = new C1.Zip.C1ZipFile(ms))
			using (StreamReader r = new StreamReader(zip.Entries["word/document.xml"].OpenReader()))
				return r.ReadToEnd();
		}

		// Word 2010 shapes write the first paragraph's wrapping in the text box's bodyPr.
		[Fact]
		public void DrawnTextBoxWrapsUnlessTheFormatHasNoWrap()
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			doc.ShapesWord2007Compatible = false;
			Font font = new Font("Arial", 10);
			doc.DrawString("text that wraps in its box", font, Color.Black, new RectangleF(72, 72, 60, 60));
			doc.DrawString("one line", font, Color.Black, new RectangleF(72, 200, 60, 60), new StringFormat(StringFormatFlags.NoWrap));

			MatchCollection wraps = Regex.Matches(DocumentXml(doc), "txbx><\\w+:bodyPr [^>]*wrap=\"(\\w+)\"");
			Assert.Equal(new[] { "square", "none" }, wraps.Cast<Match>().Select(m => m.Groups[1].Value));
		}

		// The metafile converter passes the CJK justification of a text as the paragraph's expand.
		[Fact]
		public void ParagraphFromAFormatKeepsTheExpand()
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			RtfParagraph p = doc.GetParagraph("text", new StringFormat(), 1.5f);
			Assert.Equal(1.5f, Walk(p).OfType<RtfString>().Single().Expand);
		}

		[Fact]
		public void ParagraphShadingSurvivesADocxRoundTrip()
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			doc.AddParagraph("shaded").BackFilling = Color.Yellow;
			MemoryStream ms = new MemoryStream();
			doc.Save(ms, FileFormat.OpenXml);
			ms.Position = 0;
			ElbeLioDocument loaded = new ElbeLioDocument();
			loaded.LoadFromOpenXml(ms);

			RtfParagraph read = Walk(loaded).OfType<RtfParagraph>().Single(x => Text(x) == "shaded");
			Assert.Equal(Color.Yellow.ToArgb(), read.BackFilling.ToArgb());
		}

		[Fact]
		public void ParagraphBordersAreWrittenToDocxAsPBdr()
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			doc.AddParagraph("boxed").SetRectBorder(RtfBorderStyle.Single, Color.Black, 1f);
			Assert.Matches("<w:pPr><w:pBdr><w:top w:val=\"single\"", DocumentXml(doc));
		}

		[Fact]
		public void AddedShapeKeepsItsTextWrapping()
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			TextBoxShape box = new TextBoxShape();
			box.IsWrapText = true;
			Assert.True(doc.AddShape(box).IsWrapText);
		}

		// A 1x1 inch EMF, smaller than the page, keeps its natural size.
		[Fact]
		public void SmallMetafileIsDrawnUnscaled()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			foreach (int i in new[] { 1, 88, 0, 0, 99, 99, 0, 0, 2540, 2540, 0x464D4520, 0x10000, 108, 2, 1, 0, 0, 0, 1000, 1000, 320, 320, 14, 20, 0, 16, 20 })
				w.Write(i);
			ms.Position = 0;
			ElbeLioDocument doc = new ElbeLioDocument();
			try
			{
				doc.DrawMetafile(new System.Drawing.Imaging.Metafile(ms));
			}
			catch (EntryPointNotFoundException)
			{
				// Mono has no gdi32 reference DC to play the records; the scale is set before.
			}
			Assert.Equal(1f, doc.XFactor, 3);
			Assert.Equal(1f, doc.YFactor, 3);
		}

		[Fact]
		public void ThemeColourOfANewSchemaLeavesTheDefaultsAlone()
		{
			Color accent = ElbeLioDocument.DefaultColorSchema[4];
			ElbeLioDocument doc = new ElbeLioDocument();
			doc.SetColorByName("accent1", "Custom", Color.Red);
			Assert.Equal(Color.Red, doc.GetColorByName("accent1", "Custom"));
			Assert.Equal(accent, ElbeLioDocument.DefaultColorSchema[4]);
		}

		// A quarter arc of radius 100 has its control points kappa * 100 from its ends.
		[Fact]
		public void ArcInAPathBendsWithItsRadius()
		{
			ElbeLioDocument doc = new ElbeLioDocument();
			doc.BeginPath(Pens.Black, Color.Transparent);
			doc.DrawArc(Pens.Black, new RectangleF(0, 0, 200, 200), 0, 90);
			doc.EndPath(false);
			int[,] v = doc.CurrentShape.Verticies;
			Assert.Equal(4, v.GetLength(0));
			Assert.Equal(55.2, Math.Sqrt(Math.Pow(v[1, 0] - v[0, 0], 2) + Math.Pow(v[1, 1] - v[0, 1], 2)) / 20, 0);
		}

		[Fact]
		public void ShadowOpacityOutsideZeroToOneThrows()
		{
			Assert.Throws<ArgumentOutOfRangeException>(() => new DrawingShadow(null).Opacity = 1.5f);
		}
	}
}
