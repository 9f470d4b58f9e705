using System.IO;
using System.Linq;
using System.Text;
using C1.ElbeLio;
using C1.FenleVel;
using C1.FenleVel.Export;
using Xunit;

namespace C1.Tests
{
	public class RichTextTests
	{
		// A rich text object is made, laid out on a page and exported: its text reaches the RTF
		// and HTML files (neither goes through the page metafile); the PDF holds its page.
		[Fact]
		public void RichTextGeneratesAndExports()
		{
			var doc = new TelviLor();
			var rt = new RenderRichText(@"{\rtf1\ansi{\fonttbl{\f0 Times New Roman;}}\pard\f0\fs24 Before {\b bold} text\par After\par}");
			doc.Body.Children.Add(rt);
			Assert.True(doc.Generate());
			Assert.Equal(1, doc.Pages.Count);
			Assert.True(rt.Fragments[0].Bounds.Height > 0);

			var rtf = new MemoryStream();
			doc.Export(rtf, new RtfExportProvider(), null, false);
			rtf.Position = 0;
			var loaded = new ElbeLioDocument();
			loaded.LoadFromRtf(rtf);
			Assert.Contains("Before bold text", RtfContent.Text(loaded));
			Assert.EndsWith("After", RtfContent.Text(loaded));
			string html = Path.Combine(DocumentExportTests.TempDir(), "doc.htm");
			doc.Export(html, false);
			Assert.Matches(@"Before\s*(<[^>]*>\s*)*bold", File.ReadAllText(html));
			var pdf = new MemoryStream();
			doc.Export(pdf, ExportProviders.PdfExportProvider, null, false);
			Assert.Contains("/Count 1\r\n", Encoding.GetEncoding(28591).GetString(pdf.ToArray()));
		}

		// 200 paragraphs go on over several pages, one fragment a page, each starting where the
		// one before stopped, the last running to the end of the text.
		[Fact]
		public void LongRichTextGoesOnOverPages()
		{
			var sb = new StringBuilder(@"{\rtf1\ansi ");
			for (int i = 0; i < 200; i++)
				sb.Append("Paragraph " + i + @"\par ");
			var doc = new TelviLor();
			var rt = new RenderRichText(sb.Append("}").ToString());
			doc.Body.Children.Add(rt);
			Assert.True(doc.Generate());

			var fragments = rt.Fragments.Cast<RenderRichTextFragment>().ToList();
			Assert.True(doc.Pages.Count > 1);
			Assert.Equal(doc.Pages.Count, fragments.Count);
			for (int i = 0; i < fragments.Count; i++)
			{
				Assert.Equal(i, fragments[i].PageIndex);
				Assert.Equal(i == 0 ? 0 : fragments[i - 1].LastCharIndex, fragments[i].FirstCharIndex);
			}
			Assert.Equal(rt.TextLength, fragments.Last().LastCharIndex);
		}
	}
}
