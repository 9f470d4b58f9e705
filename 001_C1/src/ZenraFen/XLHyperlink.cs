/*
 * Holds a hyperlink's inclusive cell range and target, and converts them to and from the binary
 * link block stored in BIFF. The block starts with a 16-byte identifier, a version int and option
 * flags, followed by an optional description, an optional target frame, then either a UNC path or
 * a moniker chosen by a second 16-byte identifier, and finally an optional text mark that follows
 * '#'. GetOptions derives the flags from the link string. GetLinkBuffer writes fields in exactly
 * the order GetLoadedLink reads them. The static overloads handle the link block alone, without
 * the cell range.
 */
using System;
using System.Text;

namespace C1.ZenraFen
{
    #region Excel Hyperlinks

    /// <summary>
    /// Represents a hyperlink in Excel.
    /// </summary>
    internal class XLHyperlink
    {
        #region ** fields

        /// <summary>
        /// The bounds are inclusive, so a single cell has first equal to last.
        /// </summary>
        internal int _rowFirst, _colFirst, _rowLast, _colLast;
        internal string _link;
        internal string _description;
        internal string _targetFrame;

        #endregion

        #region ** ctors

        internal XLHyperlink(int row, int col, string link)
        {
            _rowFirst = _rowLast = row;
            _colFirst = _colLast = col;
            _link = link;
        }

        internal XLHyperlink(int row, int col, int rows, int cols, string link)
        {
            _rowFirst = row;
            // Counts below 1 are treated as 1; row 5 with 3 rows ends at row 7, and with 0 rows it
            // ends at row 5.
            _rowLast = row + Math.Max(1, rows) - 1;
            _colFirst = col;
            _colLast = col + Math.Max(1, cols) - 1;
            _link = link;
        }

        internal XLHyperlink(BiffReader br)
        {
            Load(br);
        }
        #endregion

        #region ** object model

        /// <summary>
        /// Gets the URI of the linked document.
        /// </summary>
        public string Link
        {
            get { return _link; }
        }
        #endregion

        #region ** Loading / Saving / Utils

        /// <summary>
        /// Three fixed 16-byte identifiers: the first opens every link block, and the other two
        /// select the URL or file moniker layout once the Link flag is set.
        /// </summary>
        static byte[] _guidLinkRecord = new byte[] { 
            0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B
        };
        static byte[] _guidLinkUrl = new byte[] {
            0xE0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B
        };
        static byte[] _guidLinkFile = new byte[] {
            0x03, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46
        };

        /// <summary>
        /// Flags are tested and combined bitwise, and GetOptions sets several of them together.
        /// </summary>
        [Flags]
        enum Options
        {
            Link = 0x00000001,
            Absolute = 0x00000002,
            Description = 0x00000014,
            TextMark = 0x00000008,
            TargetFrame = 0x00000080,
            UncPath = 0x00000100
        }

        internal void Load(BiffReader br)
        {
            // The range is read as row first, row last, column first, column last; Save writes the
            // same order.
            _rowFirst = br.ReadUInt16();
            _rowLast = br.ReadUInt16();
            _colFirst = br.ReadUInt16();
            _colLast = br.ReadUInt16();
            _link = GetLoadedLink(br, out _description, out _targetFrame);
        }

        internal static string GetLoadedLink(BiffReader br)
        {
            string descr, target;
            return GetLoadedLink(br, out descr, out target);
        }

        static string GetLoadedLink(BiffReader br, out string description, out string targetFrame)
        {
            string sLink = string.Empty;
            description = targetFrame = null;

            // The leading identifier is read to advance the reader and is not compared.
            byte[] guid = br.ReadBytes(_guidLinkRecord.Length);
            br.ReadInt32(); // always 2
            Options flags = (Options)br.ReadInt32();

            // The lengths are character counts that include the terminator, which ReadText then
            // drops.
            if ((flags & Options.Description) == Options.Description)
            {
                int len = br.ReadInt32();
                description = ReadText(br, len, true);
            }
            if ((flags & Options.TargetFrame) == Options.TargetFrame)
            {
                int len = br.ReadInt32();
                targetFrame = ReadText(br, len, true);
            }
            // A UNC path takes precedence, so the moniker branch is read only when UncPath is
            // clear.
            if ((flags & Options.UncPath) == Options.UncPath)
            {
                int len = br.ReadInt32();
                sLink = ReadText(br, len, true);
            }
            else if ((flags & Options.Link) == Options.Link)
            {
                // The moniker identifier selects the layout; any other identifier leaves sLink
                // empty.
                guid = br.ReadBytes(16);
                if (IsEqualGuid(guid, _guidLinkFile))
                {
                    // This count is read but not applied to the returned path.
                    br.ReadInt16(); // # of ups
                    int len = br.ReadInt32();
                    // The ANSI copy of the path, whose length includes its terminating zero.
                    var bytes = ReadData(br, len);
                    // Skips the 4-byte marker and 20 zero bytes that GetLinkBuffer writes at this
                    // point.
                    br.ReadBytes(24);
                    // Size of the Unicode block; 0 means there is no Unicode copy, so the ANSI
                    // bytes are used up to their first zero.
                    int len2 = br.ReadInt32();
                    if (len2 > 0)
                    {
                        // A byte count, so half of it is the number of characters; this text
                        // carries no terminator.
                        int len3 = br.ReadInt32();
                        br.ReadInt16();
                        sLink = "file:///" + ReadText(br, len3/2, false);
                    }
                    else
                    {
                        sLink = "file:///" + Encoding.ASCII.GetString(bytes).Split('\0')[0];
                    }
                }
                else if (IsEqualGuid(guid, _guidLinkUrl))
                {
                    // A byte length that includes the terminator; len/2 characters are read, the
                    // last is dropped, and the rest is cut at the first zero.
                    int len = br.ReadInt32();
                    sLink = ReadText(br, len/2, true);
                    sLink = sLink.Split('\0')[0];
                }
            }
            // Appended after '#', so a link saved as "a.xlsx#Sheet1!A1" loads back in the same
            // form, and "#A1" comes back as "#A1".
            if ((flags & Options.TextMark) == Options.TextMark)
            {
                int len = br.ReadInt32();
                sLink += '#' + ReadText(br, len, true);
            }

            return sLink;
        }

        internal void Save(BiffWriter bw)
        {
            bw.Write((ushort)_rowFirst);
            bw.Write((ushort)_rowLast);
            bw.Write((ushort)_colFirst);
            bw.Write((ushort)_colLast);
            bw.Write(GetLinkBuffer(_link, _description, _targetFrame));
        }

        internal static byte[] GetLinkBuffer(string link)
        {
            return GetLinkBuffer(link, null, null);
        }

        internal static byte[] GetLinkBuffer(string link, string description, string targetFrame)
        {
            // The writer has no target; the finished bytes are taken from its underlying
            // MemoryStream at the end.
            var bw = new BiffWriter(null, -1L);
            bw.Open(BiffCode.BLANK);

            bw.Write(_guidLinkRecord);
            bw.Write(0x02);
            var flags = GetOptions(link, description, targetFrame);
            bw.Write((int)flags);
            if ((flags & Options.Description) == Options.Description)
            {
                // The length counts the characters plus the terminator that WriteText appends.
                bw.Write(description.Length + 1);
                WriteText(bw, description, true);
            }
            if ((flags & Options.TargetFrame) == Options.TargetFrame)
            {
                bw.Write(targetFrame.Length + 1);
                WriteText(bw, targetFrame, true);
            }
            // Splits at the last '#': "a.xlsx#Sheet1!A1" gives the anchor "a.xlsx" and the text
            // mark "Sheet1!A1".
            string anchor = link ?? string.Empty;
            string textmark = string.Empty;
            var ihpos = anchor.LastIndexOf('#');
            if (ihpos > -1)
            {
                textmark = anchor.Substring(ihpos + 1);
                anchor = anchor.Substring(0, ihpos);
            }

            if ((flags & Options.UncPath) == Options.UncPath)
            {
                bw.Write(anchor.Length + 1);
                WriteText(bw, anchor, true);
            }
            else if ((flags & Options.Link) == Options.Link)
            {
                // IsUrl chooses between the URL and file layouts; an empty anchor, as for "#A1",
                // writes neither.
                if (IsUrl(anchor))
                {
                    bw.Write(_guidLinkUrl);
                    bw.Write(2 * (anchor.Length + 1));
                    WriteText(bw, anchor, true);
                }
                else if (anchor.Length > 0)
                {
                    bw.Write(_guidLinkFile);

                    // Leading "..\" segments are counted and stripped: "../../x.xls" becomes
                    // "x.xls" with a count of 2.
                    anchor = anchor.Replace('/', '\\');
                    int i = 0;
                    var ansi = anchor;
                    while (ansi.StartsWith("..\\"))
                    {
                        ansi = ansi.Substring(3);
                        i++;
                    }
                    bw.Write((short)i);

                    // System default ANSI bytes, followed by a zero byte that the length already
                    // counts.
                    var bytes = Encoding.Default.GetBytes(ansi);
                    bw.Write(bytes.Length + 1);
                    bw.Write(bytes);
                    bw.Write((byte)0);

                    bw.Write(new byte[] { 0xFF, 0xFF, 0xAD, 0xDE });
                    for (int j = 0; j < 20; j++) bw.Write((byte)0);
                    // Size of the Unicode block: a 4-byte length, a 2-byte value and two bytes per
                    // character, so "x.xls" gives 6 + 10 = 16.
                    bw.Write(6 + 2 * ansi.Length);
                    bw.Write(2*ansi.Length);
                    bw.Write((short)3);

                    // dump unicode portion (don't use bw.WriteUnicodeString for CE)
                    WriteText(bw, ansi, false);
                }
            }
            if (textmark.Length > 0)
            {
                bw.Write(textmark.Length + 1);
                WriteText(bw, textmark, true);
            }

            System.IO.MemoryStream stream = bw._bw.BaseStream as System.IO.MemoryStream;
            var result = stream.ToArray();
            stream.Dispose();
            return result;
        }

        #region helpers

        /// <summary>
        /// Arrays that are not exactly 16 bytes never match.
        /// </summary>
        static bool IsEqualGuid(byte[] g1, byte[] g2)
        {
            if (g1.Length != 16 || g2.Length != 16) return false;
            for (int i = 0; i < 16; i++)
            {
                if (g1[i] != g2[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// Reads count UTF-16 units; with zeroTerminated set, the last unit is dropped whatever its
        /// value.
        /// </summary>
        static string ReadText(BiffReader br, int count, bool zeroTerminated)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++) sb.Append((char)br.ReadUInt16());
            if (zeroTerminated && sb.Length > 0) sb.Length--;
            return sb.ToString();
        }

        static byte[] ReadData(BiffReader br, int count)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                for (int i = 0; i < count; i++) ms.WriteByte(br.ReadByte());
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Writes one UTF-16 unit per char, plus a zero unit when zeroTerminated is set.
        /// </summary>
        static void WriteText(BiffWriter bw, string text, bool zeroTerminated)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++) bw.Write((ushort)chars[i]);
            if (zeroTerminated) bw.Write((ushort)0);
        }

        static bool IsUrl(string link)
        {
            if (link == null || link.Length == 0) return false;
            string link1 = link.ToLower();
            if (link1.StartsWith("http:") || link1.StartsWith("https:") || link1.StartsWith("mailto:") ||
                link1.StartsWith("ftp:") || link1.StartsWith("file:")) return true;
            if (link1.EndsWith("/") ||
                link1.EndsWith(".htm") || link1.EndsWith(".html") || link1.EndsWith(".asp") || link1.EndsWith(".aspx")) return true;
            return false;
        }

        static Options GetOptions(string link, string description, string targetFrame)
        {
            if (link == null) link = string.Empty;
            Options flags = 0;
            if (!link.StartsWith("#")) flags |= Options.Link;
            if (link.StartsWith("\\\\")) flags |= Options.Absolute | Options.UncPath;
            if (link != null && link.IndexOf("#") > -1) flags |= Options.TextMark;
            if (IsUrl(link)) flags |= Options.Absolute;
            if (link.Length >= 3 && link[1] == ':' && (link[2] == '\\' || link[2] == '/')) flags |= Options.Absolute;
            if (link.Length >= 3 && link[0] == '.' && link[1] == '.' && (link[2] == '\\' || link[2] == '/')) flags |= Options.Absolute; // relative path
            if (!string.IsNullOrEmpty(description)) flags |= Options.Description;
            if (!string.IsNullOrEmpty(targetFrame)) flags |= Options.TargetFrame;
            return flags;
        }

        #endregion

        #endregion
    }

    #endregion
}
