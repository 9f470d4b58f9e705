/*
 * Exports one shared three-page sample document to PDF, HTML and PNG, and checks what each output
 * holds. MakeDocument builds that document and generates its pages before returning it, so every
 * test can export it at once. TempDir gives each test its own empty folder to write into. The PDF
 * test reads the exported bytes as text and searches them for the page tree, outline, info and
 * encryption entries. The last two tests check the output range dialog and the screen resolution.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using C1.FenleVel;
using C1.FenleVel.Export;
using Xunit;

namespace C1.Tests
{
	public class DocumentExportTests
	{
		// three pages: a title with an outline entry, a 3x2 table and a web link; a page of its own; a last line
		internal static TelviLor MakeDocument()
		{
			var doc = new TelviLor();
			doc.DocumentInfo.Title = "Report";
			doc.DocumentInfo.Author = "Tester";
			var title = new RenderText("Hello world");
			doc.Body.Children.Add(title);
			var table = new RenderTable();
			for (int r = 0; r < 3; r++)
			{
				table.Cells[r, 0].Text = "A" + r;
				table.Cells[r, 1].Text = "B" + r;
			}
			doc.Body.Children.Add(table);
			var link = new RenderText("Web site");
			link.Hyperlink = new C1Hyperlink(new C1LinkTargetFile("http://example.com/"));
			doc.Body.Children.Add(link);
			var second = new RenderText("Second page");
			// Both page breaks give the document three pages, which the PDF test expects as /Count
			// 3 and the image tests need for the range 2 to 3.
			second.BreakBefore = BreakEnum.Page;
			doc.Body.Children.Add(second);
			var third = new RenderText("Third page");
			third.BreakBefore = BreakEnum.Page;
			doc.Body.Children.Add(third);
			// These two entries become the PDF outline, whose root dictionary must show /Count 2.
			doc.Outlines.Add(new OutlineNode("Start", title));
			doc.Outlines.Add(new OutlineNode("Second", second));
			// The pages are laid out here, so callers can export the document or read its Pages
			// without calling Generate again.
			doc.Generate();
			return doc;
		}

		internal static string TempDir()
		{
			// A new GUID in the N format, 32 hex digits, gives every call its own empty folder, so
			// the image test can take every file it lists as an exported page.
			string dir = Path.Combine(Path.GetTempPath(), "c1doc-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Fact]
		public void PdfExportWritesPagesOutlineInfoAndEncryption()
		{
			var doc = MakeDocument();
			// NewExporter returns a general exporter, and the cast is needed to reach Security.
			var exporter = (PdfExporter)ExportProviders.PdfExportProvider.NewExporter();
			exporter.Document = doc;
			// With a user password the exporter writes an encryption dictionary, which the
			// /Encrypt match below finds.
			exporter.Security.UserPassword = "secret";
			var ms = new MemoryStream();
			Assert.True(exporter.Export(ms));
			// The bytes are read as text through code page 28591 so that the asserts can search
			// the PDF keywords as strings.
			string pdf = Encoding.GetEncoding(28591).GetString(ms.ToArray());

			Assert.StartsWith("%PDF-1.", pdf);
			// The exporter ends dictionary lines with CRLF, and these patterns match those line
			// ends literally.
			Assert.Contains("/Type /Pages\r\n/Kids [", pdf);
			Assert.Contains("/Count 3\r\n", pdf);
			Assert.Matches(@"/Outlines \d+ 0 R", pdf);
			Assert.Matches(@"<<\r\n/Count 2\r\n/First \d+ 0 R/Last \d+ 0 R>>", pdf);
			Assert.Matches(@"/Info \d+ 0 R", pdf);
			Assert.Matches(@"/Encrypt \d+ 0 R", pdf);
		}

		[Fact]
		public void HtmlExportHoldsTextTableAndLinks()
		{
			string path = Path.Combine(TempDir(), "doc.htm");
			MakeDocument().Export(path, false);
			string html = File.ReadAllText(path);

			Assert.Contains("<title>Report</title>", html);
			Assert.Contains(">Hello world<", html);
			// The first table row must hold A0 and B0 in two cells, each inside a span, with any
			// attributes allowed on the tags.
			Assert.Matches(@"<table[^>]*>\s*<tr><td[^>]*><span[^>]*>A0</span></td><td[^>]*><span[^>]*>B0</span>", html);
			Assert.Contains("href=\"http://example.com/\"", html);
			Assert.True(html.IndexOf("Second page") < html.IndexOf("Third page"));
		}

		[Fact]
		public void ImageExportWritesOneFilePerPageOfTheRange()
		{
			string dir = TempDir();
			var doc = MakeDocument();
			// Only pages 2 and 3 are written, and each file takes the given name with its page
			// number before the extension.
			doc.Export(Path.Combine(dir, "page.png"), new OutputRange(2, 3), false);

			var files = Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f).ToArray();
			Assert.Equal(new[] { "page2.png", "page3.png" }, files);
			// A page that is taller than it is wide is the portrait page the document was laid out
			// on.
			using (var img = Image.FromFile(Path.Combine(dir, files[0])))
				Assert.True(img.Height > img.Width);
		}

        [Fact]
        public void ImageExportWritesOnePageToAStream()
        {
            var ms = new MemoryStream();
            MakeDocument().Export(ms, ExportProviders.PngExportProvider, new OutputRange(2, 2), false);
            // The stream is rewound so that Image.FromStream reads the PNG from its first byte.
            ms.Position = 0;
            using (var img = Image.FromStream(ms))
            {
                Assert.Equal(ImageFormat.Png.Guid, img.RawFormat.Guid);
                Assert.True(img.Height > img.Width);
            }
        }

        // the export options' range dialog takes a range past its first maximum of 100 pages
        [Fact]
        public void OutputRangeFormTakesARangeBeyondPage100()
        {
            using (var form = new C1.FenleVel.Forms.OutputRangeForm())
            {
                // The range is set while the form still has its first maximum, and the maximum is
                // raised only afterwards, yet the built range must still read 150-200.
                form.SetOutputRange(new OutputRange(150, 200));
                form.MaxPageNumber = 300;
                Assert.Equal("150-200", form.BuildOutputRange().ToString());
            }
        }

        // the screen's physical resolution comes from its size in millimetres
        [Fact]
        public void ScreenResolutionIsTheRealOne()
        {
            Assert.True(GraphicsUtils.IsScreenRealResolution(GraphicsUtils.ScreenDpiX, GraphicsUtils.ScreenDpiY));
        }
    }
}
