/*
 * Tests the C1.Zip archive and zlib stream classes by writing into a MemoryStream and reading the
 * bytes back through the matching reader. The archive test adds one entry from a stream and one
 * through a writer, then looks both up by name. The zlib tests check the header bytes, the
 * trailing Adler-32 and the round trip. Two tests feed bytes that are neither an archive nor zlib
 * and expect the exception each reader throws.
 */
using System.IO;
using System.Linq;
using System.Text;
using C1.Zip;
using Xunit;

namespace C1.Tests
{
    public class ZipTests
    {
        [Fact]
        public void ZipWrittenEntryByEntryReadsBack()
        {
            var ms = new MemoryStream();
            var zip = new C1ZipFile(ms, true);
            zip.CompressionLevel = CompressionLevelEnum.BestCompression;
            // The name uses a backslash; the lookup below finds it by the same name, while
            // FileName reports it with a forward slash.
            zip.Entries.Add(new MemoryStream(Encoding.UTF8.GetBytes("<a/>")), @"word\document.xml");
            using (var w = zip.Entries.OpenWriter("_rels/.rels", true))
                w.Write(new byte[] { 1, 2, 3 }, 0, 3);
            // not closed: the archive must already be complete on the stream

            ms.Position = 0;
            // The reader starts where the rewind above left the stream; without the rewind it
            // would start at the end of the written data.
            using (var read = new C1ZipFile(ms))
            {
                C1ZipEntry doc = read.Entries[@"word\document.xml"];
                Assert.Equal("word/document.xml", doc.FileName);
                // "<a/>" is four UTF-8 bytes, so the uncompressed size is 4.
                Assert.Equal(4, doc.SizeUncompressed);
                using (var r = new StreamReader(doc.OpenReader()))
                    Assert.Equal("<a/>", r.ReadToEnd());
                var rels = new MemoryStream();
                read.Entries["_rels/.rels"].OpenReader().CopyTo(rels);
                Assert.Equal(new byte[] { 1, 2, 3 }, rels.ToArray());
                // An unknown name gives null from the indexer rather than an exception.
                Assert.Null(read.Entries["missing.xml"]);
            }
        }

        [Fact]
        public void NotAZipRaisesZipFileException()
        {
            Assert.Throws<ZipFileException>(() => new C1ZipFile(new MemoryStream(new byte[100])));
        }

        [Fact]
        public void ZStreamRoundTripsWithZlibHeaderAndAdler()
        {
            byte[] data = Encoding.ASCII.GetBytes(new string('x', 1000) + "end");
            var ms = new MemoryStream();
            using (var w = new C1ZStreamWriter(ms, CompressionLevelEnum.BestCompression))
                w.Write(data, 0, data.Length);
            byte[] z = ms.ToArray();
            Assert.Equal(0x78, z[0]);
            // By the zlib format, the first two bytes read as a big-endian 16-bit number must be a
            // multiple of 31.
            Assert.Equal(0, (z[0] * 256 + z[1]) % 31);
            // Adler-32 of the data, big-endian, closes the stream
            uint a = 1, b = 0;
            // a starts at 1 and b at 0, and both wrap at 65521; the checksum puts b in the high 16
            // bits and a in the low 16.
            foreach (byte c in data) { a = (a + c) % 65521; b = (b + a) % 65521; }
            Assert.Equal((b << 16) | a, (uint)(z[z.Length - 4] << 24 | z[z.Length - 3] << 16 | z[z.Length - 2] << 8 | z[z.Length - 1]));

            var back = new MemoryStream();
            using (var r = new C1ZStreamReader(new MemoryStream(z)))
                r.CopyTo(back);
            Assert.Equal(data, back.ToArray());
        }

        [Fact]
        public void RawDataIsNotTakenForZlib()
        {
            // C1DData.Decode falls back to the raw bytes on this exception
            Assert.Throws<C1.Zip.ZLib.ZStreamException>(() => new C1ZStreamReader(new MemoryStream(Encoding.ASCII.GetBytes("plain"))));
        }

        [Fact]
        public void EmptyZStreamIsValidZlib()
        {
            var ms = new MemoryStream();
            new C1ZStreamWriter(ms).Dispose();
            byte[] z = ms.ToArray();
            // header, an empty final fixed block, the Adler-32 of no data (1)
            Assert.Equal(new byte[] { 0x03, 0x00, 0, 0, 0, 1 }, z.Skip(2).ToArray());
            var back = new MemoryStream();
            using (var r = new C1ZStreamReader(new MemoryStream(z)))
                r.CopyTo(back);
            Assert.Equal(0, back.Length);
        }
    }
}
