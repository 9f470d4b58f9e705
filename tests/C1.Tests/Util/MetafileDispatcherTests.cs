/*
 * Tests of the metafile converter's record dispatch, without any real metafile. A Recorder
 * subclass logs the handlers that are called, and Play feeds hand-built records into its metafile
 * callback. A record is written as 32-bit ints turned into bytes and copied into unmanaged memory
 * after an 8-byte gap that stands where the EMF record's type and size go. The tests cover plain
 * dispatch, and GDI records being skipped after an EMF+ dual header until GetDC or a new EMF
 * header. They also cover how PolyDraw builds its path, and how clip regions combine before a
 * region is painted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using C1.Util;
using Xunit;

namespace C1.Tests
{
    public class MetafileDispatcherTests
    {
        /// <summary>Records which handlers the dispatcher called.</summary>
        private class Recorder : MetafileConverterBase
        {
            /// <summary>
            /// One entry per logged handler call, in call order; only the fill mode, path command
            /// and fill rectangle handlers log, the rest do nothing.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public void Play(EmfPlusRecordType type, int flags, params int[] data)
            {
                MetafileDispatcherTests.Play(MetafileCallback, type, flags, Ints(data));
            }

            protected override float XFactor { get; set; } = 1;
            protected override float YFactor { get; set; } = 1;
            protected override void EmfSetFillMode(FillMode mode) { Calls.Add("FillMode " + mode); }
            protected override void EmfPathCommand(EmfPlusRecordType recordType) { Calls.Add("Path " + recordType); }
            protected override void EmfGdiComment(RectangleF rc, string comment) { }
            protected override void EmfExtTextOut(PointF pt, RectangleF rc, RectangleF rcl, string text, int fOptions, int[] lpdx, PointF[] pscl) { }
            protected override void EmfStretchDIBBits(BinaryReader br, IntPtr data, RectangleF rcImage, RectangleF rcClip, int dwRop, int offBmiSrc, int cbBmiSrc, int offBitsSrc, int cbBitsSrc) { }
            /// <summary>
            /// Logs the rectangle with the clip rectangle in force at that moment, so a test can
            /// see how earlier clip records combined.
            /// </summary>
            protected override void EmfFillRectangle(RectangleF rc) { Calls.Add("Fill " + rc + " clip " + m_clipRect); }
            protected override void EmfDrawLine(PointF pt1, PointF pt2) { }
            protected override void EmfDrawRectangle(RectangleF rc) { }
            protected override void EmfDrawEllipse(RectangleF rc) { }
            protected override void EmfDrawRoundRectangle(RectangleF rc, SizeF corner) { }
            protected override void EmfPieArc(RectangleF rc, float startAngle, float sweepAngle, bool pie, bool fill) { }
            protected override void EmfPieArc(RectangleF rc, PointF ptlStart, PointF ptlEnd, bool pie, bool fill) { }
            protected override void EmfPolygon(PointF[] points, bool close) { }
            protected override void EmfPolyPolygon(PointF[][] points, bool close) { }
            protected override void EmfPolyBezier(PointF[] points) { }
            protected override void EmfPath(GraphicsPath path, bool close) { }
            protected override void EmfDrawImage(RectangleF rc, Image img, GraphicsUnit unit) { }
            protected override void EmfDrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf, float widthCoeff) { }
        }

        /// <summary>
        /// Plays a record through a metafile callback: data holds its parameters, after the type
        /// and size of an EMF record (which some readers count their offsets from).
        /// </summary>
        internal static void Play(Graphics.EnumerateMetafileProc callback, EmfPlusRecordType type, int flags, byte[] data)
        {
            // Eight extra bytes are allocated in front of the data. The callback gets the pointer
            // past them and a length that leaves them out, so readers that count offsets from the
            // record start still find the data.
            IntPtr p = Marshal.AllocHGlobal(data.Length + 8);
            try
            {
                Marshal.Copy(data, 0, p + 8, data.Length);
                callback(type, flags, data.Length, p + 8, null);
            }
            finally
            {
                // Freed in finally so the memory is released even when a handler throws.
                Marshal.FreeHGlobal(p);
            }
        }

        /// <summary>
        /// BlockCopy copies raw bytes, so each int becomes four bytes; Ints(2) gives a 4-byte
        /// array.
        /// </summary>
        internal static byte[] Ints(params int[] values)
        {
            var data = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, data, 0, data.Length);
            return data;
        }

        [Fact]
        public void RecordGoesToItsHandler()
        {
            var r = new Recorder();
            r.Play(EmfPlusRecordType.EmfSetPolyFillMode, 0, 2); // WINDING
            r.Play(EmfPlusRecordType.EmfBeginPath, 0);
            // Each record reached its own handler, in the order the records were played.
            Assert.Equal(new[] { "FillMode Winding", "Path EmfBeginPath" }, r.Calls);
        }

        [Fact]
        public void DualMetafileSkipsGdiRecordsExceptAfterGetDCUntilTheNextMetafile()
        {
            var r = new Recorder();
            // EMF+ header with the dual flag: signature, version, dpi x, dpi y
            r.Play(EmfPlusRecordType.Header, 0x8000, unchecked((int)0xDBC01002), 0, 96, 96);
            // After a dual header, a plain GDI record is skipped, so nothing is logged yet.
            r.Play(EmfPlusRecordType.EmfSetPolyFillMode, 0, 1);
            Assert.Empty(r.Calls);
            // GetDC lets the GDI records that follow play.
            r.Play(EmfPlusRecordType.GetDC, 0);
            r.Play(EmfPlusRecordType.EmfSetPolyFillMode, 0, 1); // ALTERNATE
            Assert.Equal(new[] { "FillMode Alternate" }, r.Calls);

            // the next metafile, EMF only: its GDI records play
            r.Play(EmfPlusRecordType.EmfHeader, 0);
            // The value 2 is logged as Winding, after the earlier Alternate.
            r.Play(EmfPlusRecordType.EmfSetPolyFillMode, 0, 2);
            Assert.Equal(new[] { "FillMode Alternate", "FillMode Winding" }, r.Calls);
        }

        // the PolyDraw record's path: from the current point, or from the record's own first move
        [Fact]
        public void PolyDrawPathStartsAtTheRecordsMove()
        {
            var points = new[] { new PointF(5, 5), new PointF(10, 10), new PointF(50, 10), new PointF(50, 50) };
            // The first two points are both moves, so the path drops the first one. It starts at
            // points[1] with types 0 (start), 1 and 1 (lines).
            using (var path = MetafileConverterBase.PolyDrawPath(points, new byte[] { 0, 0, 1, 1 })) // PT_MOVETO, PT_LINETO, PT_LINETO
            {
                Assert.Equal(new[] { points[1], points[2], points[3] }, path.PathPoints);
                Assert.Equal(new byte[] { 0, 1, 1 }, path.PathTypes);
            }
            // When the second point is a line-to, the line runs from the first point, so all four
            // points stay in the path.
            using (var path = MetafileConverterBase.PolyDrawPath(points, new byte[] { 0, 1, 1, 1 })) // PT_LINETO first
                Assert.Equal(points, path.PathPoints);
        }

        [Fact]
        public void RegionRecordsReadTheirRegionData()
        {
            var r = new Recorder();
            r.Play(EmfPlusRecordType.Header, 0, unchecked((int)0xDBC01002), 0, 72, 72); // 72 dpi: device units are points
            // ExtSelectClipRgn: data size, mode, region header (size, type, count, size, bounds), rectangles
            r.Play(EmfPlusRecordType.EmfExtSelectClipRgn, 0, 48, 5, 32, 1, 1, 16, 10, 10, 110, 60, 10, 10, 110, 60); // RGN_COPY
            // This intersects the first clip, (10,10)-(110,60), with (0,0)-(50,50), leaving
            // (10,10)-(50,50); that is the clip X=10, Y=10, Width=40, Height=40 in the expected
            // calls.
            r.Play(EmfPlusRecordType.EmfExtSelectClipRgn, 0, 48, 1, 32, 1, 1, 16, 0, 0, 50, 50, 0, 0, 50, 50); // RGN_AND
            // PaintRgn: bounds, data size, region with two rectangles
            r.Play(EmfPlusRecordType.EmfPaintRgn, 0, 0, 0, 30, 30, 64, 32, 1, 2, 32, 0, 0, 30, 30, 0, 0, 30, 10, 0, 20, 30, 30);
            // Each of the PaintRgn's two rectangles, (0,0)-(30,10) and (0,20)-(30,30), becomes one
            // fill 10 high. Painting leaves the clip as the region records set it.
            Assert.Equal(new[]
            {
                "Fill {X=0,Y=0,Width=30,Height=10} clip {X=10,Y=10,Width=40,Height=40}",
                "Fill {X=0,Y=20,Width=30,Height=10} clip {X=10,Y=10,Width=40,Height=40}",
            }, r.Calls);
        }
    }
}
