using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using C1.FenleVel;
using C1.FenleVel.Export;
using Xunit;

namespace C1.Tests
{
	public class DocumentFilesTests
	{
		// the XML formats are checked in DocumentSerializationTests; the native one here with page
		// breaks (layout changes written without their type could not be read back)
		[Fact]
		public void DocumentWithPageBreaksSavedAsC1dbLoadsBackWithItsPagesAndText()
		{
			var doc = DocumentExportTests.MakeDocument();
			doc.PageLayout.PageHeader = new RenderText("Page [PageNo] of [PageCount]");
			doc.Generate();
			string path = Path.Combine(DocumentExportTests.TempDir(), "doc.c1db");
			doc.Save(path);

			var loaded = TelviLor.FromFile(path);
			Assert.Equal(3, loaded.Pages.Count);
			for (int i = 0; i < 3; i++)
				Assert.Equal(DocumentGenerationTests.Lines(doc.Pages[i]), DocumentGenerationTests.Lines(loaded.Pages[i]));
			Assert.Contains("B2", DocumentGenerationTests.Lines(loaded.Pages[0]));
			Assert.Equal("Page 3 of 3", DocumentGenerationTests.Lines(loaded.Pages[2])[0]);
		}

		[Fact]
		public void MultiDocumentCountsThePagesOfItsItemsAndRoundTrips()
		{
			var multi = new C1MultiDocument();
			multi.Items.Add(DocumentExportTests.MakeDocument());
			multi.Items.Add(DocumentExportTests.MakeDocument());
			multi.Generate();
			Assert.Equal(6, multi.PageCount);

			string path = Path.Combine(DocumentExportTests.TempDir(), "multi.c1mdx");
			multi.Save(path);
			var loaded = new C1MultiDocument();
			loaded.Load(path);
			Assert.Equal(2, loaded.Items.Count);
			Assert.Equal(6, loaded.PageCount);
		}

		[Fact]
		public void PrintingSendsEveryPageToThePrinter()
		{
			var doc = DocumentExportTests.MakeDocument();
			var pm = new C1PrintManager { Document = doc };
			int pages = 0;
			pm.AdjustPrintPage += (s, e) => pages++;
			pm.Print(new PrinterSettings());
			Assert.Equal(doc.Pages.Count, pages);
		}

		// an input control is drawn by the control itself (WM_PRINT) and the library's painter (frame,
		// text and check mark through Win32's GDI members); each comes out as a picture in HTML with
		// its frame (left column, black in the default Acrobat forms style) and its text, and the page
		// drawing for PDF (into Mono's metafile graphics, 0 dpi) ends
		[Fact]
		public void DocumentWithInputsExportsToHtmlAndPdf()
		{
			var doc = new TelviLor();
			doc.Body.Children.Add(new RenderInputText { Text = "typed" });
			doc.Body.Children.Add(new RenderInputButton("Press"));
			doc.Body.Children.Add(new RenderInputCheckBox("Tick") { Checked = true });
			doc.Generate();
			string path = Path.Combine(DocumentExportTests.TempDir(), "inputs.htm");
			doc.Export(path, false);
			for (int i = 0; i < 3; i++)
				using (var image = new Bitmap(Path.Combine(Path.GetDirectoryName(path), "Images", i + ".png")))
				{
					int frame = 0, text = 0;
					for (int x = 0; x < image.Width - 2; x++)
						for (int y = 1; y < image.Height - 2; y++)
							if (image.GetPixel(x, y).GetBrightness() < 0.3f)
								if (x == 0) frame++; else text++;
					Assert.True(frame > 10 && text > 30, i + ": " + frame + ", " + text);
				}

			var ms = new MemoryStream();
			doc.Export(ms, ExportProviders.PdfExportProvider);
			Assert.True(ms.Length > 0);
		}

		// in the Standard forms style the check glyphs go through DrawFrameControl (ControlPaint
		// here): a check mark only in the checked box and button (more dark pixels than in the
		// unchecked one, whose text is the same), and round radio buttons (the top left corner of
		// the drawn pixels' bounds is background, where a check box has its frame)
		[Fact]
		public void StandardFormsStyleDrawsCheckMarksByStateAndRoundRadioButtons()
		{
			var doc = new TelviLor { FormsStyle = FormsStyleEnum.Standard };
			doc.Body.Children.Add(new RenderInputCheckBox("Tick") { Checked = true });
			doc.Body.Children.Add(new RenderInputCheckBox("Tick"));
			doc.Body.Children.Add(new RenderInputRadioButton("a", "Tick", 1) { Checked = true });
			doc.Body.Children.Add(new RenderInputRadioButton("b", "Tick", 2));
			doc.Generate();
			string path = Path.Combine(DocumentExportTests.TempDir(), "inputs.htm");
			doc.Export(path, false);
			var dark = new int[4];
			var corner = new bool[4];
			for (int i = 0; i < 4; i++)
				using (var image = new Bitmap(Path.Combine(Path.GetDirectoryName(path), "Images", i + ".png")))
				{
					int left = image.Width, top = image.Height;
					for (int x = 0; x < image.Width; x++)
						for (int y = 0; y < image.Height; y++)
						{
							float brightness = image.GetPixel(x, y).GetBrightness();
							if (brightness < 0.3f)
								dark[i]++;
							if (brightness < 0.9f)
							{
								left = Math.Min(left, x);
								top = Math.Min(top, y);
							}
						}
					corner[i] = image.GetPixel(left, top).GetBrightness() < 0.9f;
				}
			Assert.True(dark[0] > dark[1] && dark[2] > dark[3], string.Join(", ", dark));
			Assert.Equal(new[] { true, true, false, false }, corner);
		}
	}
}
