/*
 * Drives TorveRexDocument through its drawing, bookmark, link, field and security calls. The saved
 * bytes are then checked as text. The tests cover the page tree, the outline, the annotations, the
 * form, encryption and image dictionaries. They also check that each xref offset lands on its
 * object, the TrueType subset with its ToUnicode map, AES stream lengths, sharing of one font
 * resource across sizes, and the outline's Last links.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using C1.TorveRex;
using C1.Util;
using Xunit;

namespace C1.Tests
{
	public class PdfEngineTests
	{
		/// <summary>
		/// Decodes with code page 28591 (ISO-8859-1), which maps each byte to the char of the same
		/// value. As a result, string indexes equal byte offsets, and the regexes and Substring
		/// calls below can address the file directly.
		/// </summary>
		static string Save(TorveRexDocument doc)
		{
			using (var ms = new MemoryStream())
			{
				doc.Save(ms);
				return Encoding.GetEncoding(28591).GetString(ms.ToArray());
			}
		}

		[Fact]
		public void WritesTextLineImageBookmarkLinkFieldAndPassword()
		{
			var doc = new TorveRexDocument();
			using (var font = new Font("Arial", 12))
			using (var bmp = new Bitmap(4, 4))
			{
				doc.DrawString("Hello PDF", font, Brushes.Black, new PointF(72, 72));
				doc.DrawLine(Pens.Red, new PointF(72, 100), new PointF(300, 100));
				doc.DrawImage(bmp, new RectangleF(72, 120, 40, 40), RectangleF.Empty);
				doc.AddBookmark("Chapter", 0, 72);
				// The link and the text field both sit on page one, which is why its /Annots array
				// below holds two references.
				doc.AddLink("#second", new RectangleF(72, 60, 100, 14));
				doc.AddField(new PdfTextBox { Name = "name", Text = "value", Font = font }, new RectangleF(72, 200, 150, 20));
				doc.NewPage();
				doc.AddTarget("second", new RectangleF(10, 10, 1, 1));
				doc.AddBookmark("Section", 1, 10);
				// Setting a user password makes the saved file carry an /Encrypt dictionary.
				doc.Security.UserPassword = "secret";
				string pdf = Save(doc);

				Assert.StartsWith("%PDF-1.", pdf);
				// NewPage made a second page, so the Pages node lists two kids and counts 2.
				Assert.Matches(@"/Type /Pages\r\n/Kids \[\d+ 0 R \d+ 0 R\]\r\n/Count 2", pdf);
				Assert.Matches(@"/Outlines \d+ 0 R", pdf);
				Assert.Matches(@"/Annots \[\d+ 0 R \d+ 0 R\]", pdf);
				Assert.Matches(@"/AcroForm \d+ 0 R", pdf);
				Assert.Matches(@"/Encrypt \d+ 0 R", pdf);
				Assert.Matches(@"/Subtype /Image", pdf);
				Assert.EndsWith("%%EOF\r\n", pdf);
			}
		}

		[Fact]
		public void XrefOffsetsPointAtTheirObjects()
		{
			var doc = new TorveRexDocument { Compression = CompressionEnum.None };
			using (var font = new Font("Arial", 10))
				doc.DrawString("x", font, Brushes.Black, new PointF(10, 10));
			doc.AddBookmark("b", 0, 0);
			string pdf = Save(doc);

			// startxref gives the byte offset of the xref table. Thanks to the one-byte decoding,
			// that offset is also the string index, so the table's keyword must start exactly
			// there.
			int xref = int.Parse(Regex.Match(pdf, @"startxref\r\n(\d+)").Groups[1].Value);
			Assert.Equal("xref", pdf.Substring(xref, 4));
			// Only in-use entries end in "n", so the free entry for object 0 is skipped. The i-th
			// match therefore belongs to object i+1, and the count must be above 5 for the walk to
			// cover a real set of objects.
			var entries = Regex.Matches(pdf.Substring(xref), @"(\d{10}) 00000 n");
			Assert.True(entries.Count > 5);
			for (int i = 0; i < entries.Count; i++)
			{
				int offset = int.Parse(entries[i].Groups[1].Value);
				// For example, the first matched offset must point at "1 0 obj", and the second at
				// "2 0 obj".
				Assert.StartsWith((i + 1) + " 0 obj", pdf.Substring(offset));
			}
		}

		[Fact]
		public void EmbedsTrueTypeSubsetWithUnicodeMap()
		{
			const string file = "/usr/share/fonts/truetype/dejavu/DejaVuSansMono-BoldOblique.ttf";
			// Without the font file the test returns early and passes without checking anything.
			if (!File.Exists(file))
				return;
			// Registers the subset under the family with bold and italic both set, so the
			// bold-italic Font drawn below finds it instead of a system lookup.
			FontSubSet.SetFontSubSet(new FontKey("DejaVu Sans Mono", true, true), RawFontSubSet.GetFontSubSet(file));
			var doc = new TorveRexDocument { FontType = FontTypeEnum.Embedded, Compression = CompressionEnum.None };
			using (var font = new Font("DejaVu Sans Mono", 14, FontStyle.Bold | FontStyle.Italic))
				doc.DrawString("\u03A9", font, Brushes.Black, new PointF(72, 72));
			string pdf = Save(doc);

			// A subset font's BaseFont carries a six-capital tag and a "+" before the family name.
			Assert.Matches(@"/Subtype /Type0\r\n/BaseFont /[A-Z]{6}\+DejaVuSansMono", pdf);
			Assert.Contains("/FontFile2", pdf);
			// the ToUnicode map takes the glyph back to the character
			Assert.Matches(@"<[0-9A-F]{4}> <03A9>", pdf);
		}

		[Fact]
		public void AesStreamLengthsMatchTheirData()
		{
			var doc = new TorveRexDocument();
			// AES-128 encryption shows in the crypt filter as /CFM /AESV2.
			doc.Security.Encryption = PdfEncryptionType.Aes128;
			doc.Security.OwnerPassword = "owner";
			using (var font = new Font("Arial", 10))
				doc.DrawString("text", font, Brushes.Black, new PointF(10, 10));
			string pdf = Save(doc);

			Assert.Contains("/CFM /AESV2", pdf);
			// Captures each stream's /Length, allowing further dictionary keys on the lines before
			// ">>" and the stream keyword. The match ends just after the line break that opens the
			// data.
			var streams = Regex.Matches(pdf, @"/Length (\d+)\r\n(?:/[^\r]*\r\n)*>>\r\nstream\r\n");
			Assert.NotEmpty(streams);
			foreach (Match m in streams)
			{
				int start = m.Index + m.Length;
				// The data must run exactly Length bytes up to "\r\nendstream". For example, a
				// stream starting at 500 with /Length 32 must have that marker at 532.
				Assert.Equal(start + int.Parse(m.Groups[1].Value), pdf.IndexOf("\r\nendstream", start));
			}
		}
	
		[Fact]
		public void OneFontServesEverySize()
		{
			var doc = new TorveRexDocument { Compression = CompressionEnum.None };
			using (var small = new Font("Arial", 12))
			using (var large = new Font("Arial", 20))
			{
				doc.DrawString("a", small, Brushes.Black, new PointF(10, 10));
				doc.DrawString("b", large, Brushes.Black, new PointF(10, 40));
			}
			string pdf = Save(doc);

			// Both sizes draw with resource /F0: the size goes into each Tf operator, and no
			// second font resource /F1 is written.
			Assert.Contains("/F0 12 Tf", pdf);
			Assert.Contains("/F0 20 Tf", pdf);
			Assert.DoesNotContain("/F1 ", pdf);
		}

		// the outline root's Last is its last top-level bookmark and a bookmark's Last its last
		// child, not a nested entry below them
		[Fact]
		public void OutlineLastIsTheLastChildNotADeeperEntry()
		{
			var doc = new TorveRexDocument { Compression = CompressionEnum.None };
			doc.AddBookmark("Chapter", 0, 72);
			doc.AddBookmark("Section", 1, 10);
			doc.AddBookmark("Sub", 2, 20);
			string pdf = Save(doc);

			// The root's Count is 3 because all three nested entries are counted. The captured
			// Last is the object number that the next assertion looks up.
			string last = Regex.Match(pdf, @"/Count 3\r\n/First \d+ 0 R/Last (\d+) 0 R").Groups[1].Value;
			// "Chapter", whose only child is "Section"
			Assert.Matches(@"\n" + last + @" 0 obj\r\n<<\r\n/Title <43686170746572>\r\n/Dest [^\r]*\r\n/First (\d+) 0 R\r\n/Last \1 0 R", pdf);
		}

		// without compression a 1bpp bitmap is written raw and names no filter
		[Fact]
		public void UncompressedMonochromeImageHasNoFilter()
		{
			var doc = new TorveRexDocument { Compression = CompressionEnum.None };
			using (var bmp = new Bitmap(8, 8, System.Drawing.Imaging.PixelFormat.Format1bppIndexed))
			{
				doc.DrawImage(bmp, new RectangleF(72, 72, 40, 40), RectangleF.Empty);
				string pdf = Save(doc);

				// /Length following /Subtype /Image directly leaves no room for a /Filter key in
				// that dictionary.
				Assert.Matches(@"/Subtype /Image\r\n/Length", pdf);
				Assert.DoesNotContain("/FlateDecode", pdf);
			}
		}
	}
}
