/*
 * Feeds EMF and EMF+ records into a PdfMetafileConverter subclass and reads the PDF operators
 * written to the page. The tests cover a region fill passed through the exporter's callback, a
 * path built from lines, the clip restored after an aborted path, and non-solid brushes painted as
 * images under a clip. Two further tests split text into font blocks with an EUDC font and save
 * that font. Player exposes the converter's protected brush, pen, clip and current point, so
 * records that need GDI point conversion can be driven at their handlers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using C1.FenleVel.Export;
using C1.TorveRex;
using Microsoft.Win32;
using Xunit;

namespace C1.Tests
{
	/// <summary>
	/// Records played into PdfMetafileConverter as the metafile dispatcher plays them (records
	/// whose points go through GDI's LPtoDP, which this host lacks, are played at their handlers).
	/// </summary>
	public class PdfMetafileTests
	{
		class Player : PdfMetafileConverter
		{
			public Player(TorveRexDocument doc) : base(doc) { }

			public void Play(EmfPlusRecordType type, int flags, params int[] data)
			{
				// Hands the record to the converter's MetafileCallback through the dispatcher test
				// helpers, with the ints packed as record data.
				MetafileDispatcherTests.Play(MetafileCallback, type, flags, MetafileDispatcherTests.Ints(data));
			}

			public Brush Brush { set { m_brush = value; } }
			public Pen Pen { set { m_pen = value; } }
			public RectangleF ClipRect { set { m_clipRect = value; } }
			/// <summary>
			/// MoveTo and LineTo keep m_currPoint as the current point, so each line starts where
			/// the previous one ended.
			/// </summary>
			public void MoveTo(PointF pt) { m_currPoint = pt; EmfMoveTo(pt); }
			public void LineTo(PointF pt) { EmfDrawLine(m_currPoint, pt); m_currPoint = pt; }
		}

		static string Content(TorveRexDocument doc)
		{
			// The page's writer buffers operators, so it is flushed before _content is read;
			// without this the latest operators could be missing.
			doc.Pages[0]._sw.Flush();
			return Encoding.GetEncoding(28591).GetString(doc.Pages[0]._content.ToArray());
		}

		static int Count(string text, string pattern)
		{
			return Regex.Matches(text, pattern).Count;
		}

		[Fact]
		public void ExporterCallbackLetsDrawingRecordsThrough()
		{
			var exporter = (PdfExporter)ExportProviders.PdfExportProvider.NewExporter();
			var doc = new TorveRexDocument();
			// Binds the exporter's non-public PdfCallback as the document's CustomCallback, so
			// records pass through the exporter before the converter draws them.
			doc.CustomCallback = (TorveRexDocument.MetafileCallback)Delegate.CreateDelegate(typeof(TorveRexDocument.MetafileCallback), exporter,
				typeof(PdfExporter).GetMethod("PdfCallback", BindingFlags.Instance | BindingFlags.NonPublic));
			var player = new Player(doc) { Brush = Brushes.Red };
			// EMF+ header (not dual): 72 dpi
			player.Play(EmfPlusRecordType.Header, 0, unchecked((int)0xDBC01002), 0, 72, 72);
			// PaintRgn: bounds, data size, region header (size, type, count, size, bounds), one rectangle
			player.Play(EmfPlusRecordType.EmfPaintRgn, 0, 0, 0, 100, 50, 48, 32, 1, 1, 16, 0, 0, 100, 50, 0, 0, 100, 50);

			// The red brush shows as fill colour "1 0 0 rg", and the single rectangle of the
			// region is filled once.
			Assert.Contains("1 0 0 rg", Content(doc));
			Assert.Equal(1, Count(Content(doc), @"\bf\r\n"));
		}

		[Fact]
		public void LinesOfAPathMakeOneFigure()
		{
			var doc = new TorveRexDocument();
			var player = new Player(doc) { Pen = Pens.Black, Brush = Brushes.Blue };
			player.Play(EmfPlusRecordType.EmfBeginPath, 0);
			player.MoveTo(new PointF(10, 10));
			player.LineTo(new PointF(100, 10));
			player.LineTo(new PointF(100, 80));
			player.LineTo(new PointF(10, 80));
			player.Play(EmfPlusRecordType.EmfCloseFigure, 0);
			player.Play(EmfPlusRecordType.EmfEndPath, 0);
			player.Play(EmfPlusRecordType.EmfFillPath, 0);

			string content = Content(doc);
			Assert.Equal(1, Count(content, @" m\r\n"));
			Assert.Equal(3, Count(content, @" l\r\n"));
			// Page y runs upward from 792: metafile y 10 becomes 782 and y 80 becomes 712.
			// CloseFigure gives h, and the fill is written as f*.
			Assert.Matches(@"10 782 m\r\n100 782 l\r\n100 712 l\r\n10 712 l\r\nh\r\nf\*\r\n", content);
		}

		[Fact]
		public void ClipRectangleComesBackAfterThePath()
		{
			var doc = new TorveRexDocument();
			var player = new Player(doc) { Pen = Pens.Black, ClipRect = new RectangleF(0, 0, 50, 50) };
			player.Play(EmfPlusRecordType.EmfBeginPath, 0);
			player.Play(EmfPlusRecordType.EmfEndPath, 0);
			player.Play(EmfPlusRecordType.EmfAbortPath, 0);
			player.MoveTo(new PointF(10, 10));
			player.LineTo(new PointF(100, 100));

			// The 50 by 50 clip at the top comes back after the aborted path. Its lower edge is at
			// 792 − 50 = 742, and "W n" sets the clip without painting.
			Assert.Contains("0 742 50 50 re\r\nW\r\nn\r\n", Content(doc));
		}

		[Fact]
		public void BrushesOfManyColoursFillWithTheirPicture()
		{
			var doc = new TorveRexDocument { Compression = CompressionEnum.None };
			using (var gradient = new LinearGradientBrush(new PointF(10, 0), new PointF(110, 0), Color.Transparent, Color.Red))
			using (var hatch = new HatchBrush(HatchStyle.Cross, Color.Green, Color.White))
			using (var bmp = new Bitmap(2, 2))
			using (var texture = new TextureBrush(bmp))
			{
				bmp.SetPixel(0, 0, Color.Blue);
				doc.FillRectangle(gradient, new RectangleF(10, 10, 100, 20));
				doc.FillEllipse(hatch, new RectangleF(10, 40, 100, 20));
				doc.FillPolygon(texture, new[] { new PointF(10, 70), new PointF(110, 70), new PointF(60, 100) }, FillMode.Alternate);
			}
			string content = Content(doc);

			// None of the three brushes is filled with a solid colour.
			Assert.DoesNotContain(" rg", content);
			// Each fill is a clip (W or W*), then a saved state that draws an image XObject
			// through cm and Do.
			Assert.Equal(3, Count(content, @"W\*? n\r\nq\r\n[\d. ]+ cm /I\d Do\r\nQ"));
			// the gradient's picture: transparent on the left, red on the right
			var image = (Bitmap)doc._images[0]._image;
			Assert.Equal(100, image.Width);
			Assert.True(image.GetPixel(2, 10).A < 30);
			Assert.True(image.GetPixel(97, 10).R > 230 && image.GetPixel(97, 10).A > 230);
		}

		[Fact]
		public void FontBlocksTakeEudcCharactersAndSplitVerticalText()
		{
			const string eudcFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
			if (!System.IO.File.Exists(eudcFile))
				return;
			// The EUDC font is looked up in the user's registry under the ANSI code page. The test
			// sets its own file there and restores the previous value in finally.
			string keyName = @"EUDC\" + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
			{
				object old = key.GetValue("SystemDefaultEUDCFont");
				key.SetValue("SystemDefaultEUDCFont", eudcFile);
				try
				{
					var doc = new TorveRexDocument { Compression = CompressionEnum.None };
					using (var font = new Font("DejaVu Sans", 12))
					{
						doc.SetFont(font, "AB\uE000");
						var blocks = doc.GetFontBlocks("AB\uE000", false);
						Assert.Equal(new[] { "AB", "\uE000" }, blocks.ConvertAll(b => b.Text));
						// The private-use character gets its own block, whose font is a
						// PdfFontEUDC.
						Assert.IsType<PdfFontEUDC>(doc._fonts[blocks[1].FontIndex]);

						doc.SetFont(font, "\u6F22 \u5B57a");
						// With the second argument true, the CJK characters and the space stay one
						// block and "a" splits off. With it false, the whole string stays one
						// block.
						Assert.Single(doc.GetFontBlocks("\u6F22 \u5B57", true));
						Assert.Equal(new[] { "\u6F22 \u5B57", "a" }, doc.GetFontBlocks("\u6F22 \u5B57a", true).ConvertAll(b => b.Text));
						Assert.Single(doc.GetFontBlocks("\u6F22 \u5B57a", false));

						doc.DrawString("AB\uE000", font, Brushes.Black, new PointF(10, 10));
					}
					// This Save overload returns the raw bytes, which are decoded here one byte
					// per char.
					string pdf = Encoding.GetEncoding(28591).GetString(Save(doc));
					Assert.Contains("/BaseFont /DejaVuSans-EUDC", pdf);
				}
				finally
				{
					// A value that was there before is put back; otherwise the one this test added
					// is removed.
					if (old != null)
						key.SetValue("SystemDefaultEUDCFont", old);
					else
						key.DeleteValue("SystemDefaultEUDCFont");
				}
			}
		}

		static byte[] Save(TorveRexDocument doc)
		{
			using (var ms = new System.IO.MemoryStream())
			{
				doc.Save(ms);
				return ms.ToArray();
			}
		}
	}
}
