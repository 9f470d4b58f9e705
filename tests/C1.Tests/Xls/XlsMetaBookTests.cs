/*
 * Tests how the XLS export turns hyperlink comments in a metafile into field links. A Player
 * subclass of the converter feeds it GDI comment records and text the way a played metafile would.
 * The test then reads the fields the book collected. A tagged comment before one text and an
 * untagged comment after it must give that text, and no other, the link.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using C1.FenleVel;
using C1.FenleVel.Export;
using C1.FenleVel.Export.Xls;
using Xunit;

namespace C1.Tests
{
    public class XlsMetaBookTests
    {
        /// <summary>
        /// Plays records into the converter as the metafile dispatcher does; text goes to its
        /// handler (its points would go through GDI's LPtoDP, which this host lacks).
        /// </summary>
        private class Player : XlsMetafileConverter
        {
            public Player(XlsMetaBook book) : base(book)
            {
                m_textBrush = (SolidBrush)Brushes.Black;
            }

            /// <summary>
            /// Each record goes to the shared dispatcher helper together with the converter's own
            /// callback, with flags 0.
            /// </summary>
            public void Play(EmfPlusRecordType type, byte[] data)
            {
                MetafileDispatcherTests.Play(MetafileCallback, type, 0, data);
            }

            /// <summary>
            /// EmfExtTextOut takes no font argument, so the font has to go into m_metaFont first.
            /// </summary>
            public void Text(string text, Font font, RectangleF rc)
            {
                m_metaFont = new MetaFont(this, font);
                EmfExtTextOut(rc.Location, rc, RectangleF.Empty, text, 0, null, null);
            }
        }

        // a GDI comment of the document: its size, then the comment (kind, area, tag length, tag)
        private static byte[] Comment(uint kind, string tag)
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            // A placeholder size is written first and overwritten at the end with the total length
            // less its own four bytes. With no tag the comment is 8 bytes and its size field is 4.
            bw.Write(0);
            bw.Write(kind);
            if (tag != null)
            {
                bw.Write(new byte[16]);
                // The count written is the tag's number of characters, while the bytes after it
                // are UTF-16, two per character.
                bw.Write(tag.Length);
                bw.Write(Encoding.Unicode.GetBytes(tag));
            }
            bw.Flush();
            byte[] data = ms.ToArray();
            BitConverter.GetBytes(data.Length - 4).CopyTo(data, 0);
            return data;
        }

        [Fact]
        public void LinkCommentsGiveTheTextBetweenThemItsHyperlink()
        {
            var book = new XlsMetaBook();
            // the callback XlsExporter gives its book
            book._customCallback = (XlsMetaBook.MetafileCallback)Delegate.CreateDelegate(typeof(XlsMetaBook.MetafileCallback),
                typeof(XlsExporter).GetMethod("XlsCallback", BindingFlags.Static | BindingFlags.NonPublic));
            var player = new Player(book);
            var link = new C1Hyperlink(new C1LinkTargetFile("http://example.com/"));
            using (var font = new Font("Arial", 10))
            {
                // The tagged comment comes before the text and the untagged one after it, so only
                // "Web site" lies between them.
                player.Play(EmfPlusRecordType.EmfGdiComment, Comment(0x88880002, link.ToMetafileTag(link.LinkTarget)));
                player.Text("Web site", font, new RectangleF(10, 10, 80, 12));
                player.Play(EmfPlusRecordType.EmfGdiComment, Comment(0x88880003, null));
                player.Text("Plain", font, new RectangleF(10, 30, 80, 12));
            }

            var links = new List<string>();
            foreach (XlsField field in book.Fields)
                links.Add(field.Text + ": " + field.Hyperlink);
            // "Plain" is drawn after the closing comment and so has an empty hyperlink.
            Assert.Equal(new[] { "Web site: http://example.com/", "Plain: " }, links);
        }
    }
}
