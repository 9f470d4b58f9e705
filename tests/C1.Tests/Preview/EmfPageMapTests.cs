using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using C1.TorveRex;
using C1.Util;
using C1.Win.FenleVel;
using Xunit;

namespace C1.Tests
{
    // Records played into the page map as its metafile scan plays them.
    public class EmfPageMapTests
    {
        private static void Play(EmfPageMap map, EmfPlusRecordType type, byte[] data)
        {
            MetafileDispatcherTests.Play((Graphics.EnumerateMetafileProc)Delegate.CreateDelegate(typeof(Graphics.EnumerateMetafileProc), map,
                typeof(EmfPageMap).GetMethod("ScanRecord", BindingFlags.Instance | BindingFlags.NonPublic)), type, 0, data);
        }

        [Fact]
        public void GlyphIndexTextIsFoundWithItsXYAdvances()
        {
            const string file = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
            if (!File.Exists(file))
                return;
            const string face = "EmfPageMap Test Face";
            FontSubSet fss = RawFontSubSet.GetFontSubSet(file);
            FontSubSet.SetFontSubSet(new FontKey(face, false, false), fss);
            var map = new EmfPageMap(null, 96, 96);

            // ExtCreateFontIndirectW: handle 1, LOGFONT (height, ..., weight 400, face)
            var font = new MemoryStream();
            font.Write(MetafileDispatcherTests.Ints(1, -16, 0, 0, 0, 400, 0, 0), 0, 32);
            font.Write(Encoding.Unicode.GetBytes(face.PadRight(32, '\0')), 0, 64);
            font.Write(new byte[300], 0, 300);
            Play(map, EmfPlusRecordType.EmfExtCreateFontIndirect, font.ToArray());
            Play(map, EmfPlusRecordType.EmfSelectObject, MetafileDispatcherTests.Ints(1));

            // ExtTextOutW: bounds, graphics mode, scales, reference point, 2 glyphs at offset 76,
            // ETO_GLYPH_INDEX | ETO_PDY, no rectangle, x/y advances at offset 80
            string glyphs = new string(new[] { (char)fss.GetMetrics('H', false).Index, (char)fss.GetMetrics('i', false).Index });
            byte[] record = MetafileDispatcherTests.Ints(100, 200, 139, 219, 2, 0, 0, 100, 215, 2, 76, 0x2010, 0, 0, 0, 0, 80, 0, 30, 5, 10, 5);
            Encoding.Unicode.GetBytes(glyphs, 0, 2, record, 68);
            Play(map, EmfPlusRecordType.EmfExtTextOutW, record);

            EmfPageMapElem elem = map.ElemAt(1);
            Assert.Equal("Hi", elem.Text);
            Assert.Equal(new Rectangle(100, 200, 39, 19), elem.Rect);
            Assert.Equal(29, elem.CharRect(0).Width);
        }

        [Fact]
        public void TextWithoutBoundsIsPlacedByItsReferencePointAlignmentAndFont()
        {
            var map = new EmfPageMap(null, 96, 96);
            // the metafile's reference dpi (logical units) and the dpi of the enumerating graphics (map units)
            foreach (var f in new[] { "_metafileDpiX", "_metafileDpiY", "_enumGraphicsDpiX", "_enumGraphicsDpiY" })
                typeof(EmfPageMap).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(map, f.StartsWith("_metafile") ? 192f : 96f);
            Play(map, EmfPlusRecordType.EmfSetTextAlign, MetafileDispatcherTests.Ints(8 | 6)); // TA_BOTTOM | TA_CENTER

            // ExtCreateFontIndirectW: handle 1, LOGFONT of cell height 40
            var font = new MemoryStream();
            font.Write(MetafileDispatcherTests.Ints(1, 40, 0, 0, 0, 400, 0, 0), 0, 32);
            font.Write(Encoding.Unicode.GetBytes("DejaVu Sans".PadRight(32, '\0')), 0, 64);
            font.Write(new byte[300], 0, 300);
            Play(map, EmfPlusRecordType.EmfExtCreateFontIndirect, font.ToArray());
            Play(map, EmfPlusRecordType.EmfSelectObject, MetafileDispatcherTests.Ints(1));

            // ExtTextOutW: bounds {0,0,-1,-1} (as GDI+ writes them), reference point (300, 500),
            // 2 characters at offset 76, no options, advances 30 and 10 at offset 80
            byte[] record = MetafileDispatcherTests.Ints(0, 0, -1, -1, 2, 0, 0, 300, 500, 2, 76, 0, 0, 0, 0, 0, 80, 0, 30, 10);
            Encoding.Unicode.GetBytes("Hi", 0, 2, record, 68);
            Play(map, EmfPlusRecordType.EmfExtTextOutW, record);

            EmfPageMapElem elem = map.ElemAt(1);
            Assert.Equal("Hi", elem.Text);
            Assert.Equal(new Rectangle(140, 230, 20, 20), elem.Rect);
            Assert.Equal(15, elem.CharRect(0).Width);
        }

        // elements are ordered consistently: of two elements with the same left edge, on one line
        // or at one height, exactly one comes first
        [Fact]
        public void ElementsWithTheSameLeftEdgeAreOrderedOneWay()
        {
            Func<Rectangle, IComparable> elem = r => new EmfPageMapElem(0, 0, r, "a", new[] { 0, r.Width });
            var pairs = new[]
            {
                new[] { new Rectangle(10, 100, 30, 20), new Rectangle(10, 102, 50, 20) },
                new[] { new Rectangle(10, 100, 30, 20), new Rectangle(10, 100, 50, 2) },
            };
            foreach (var pair in pairs)
                Assert.Equal(-Math.Sign(elem(pair[0]).CompareTo(elem(pair[1]))), Math.Sign(elem(pair[1]).CompareTo(elem(pair[0]))));
        }
    }
}
