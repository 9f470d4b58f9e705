/*
 * Writes BIFF records: Open starts buffering one record's payload in memory, the Write methods
 * append to that buffer, and Close emits the code, the payload length and the payload to the
 * output stream and raises Progress. Every Write must fall between an Open and its Close. Long
 * byte arrays and strings are split by closing the current record and opening a CONTINUE record
 * mid-write. Strings are stored one byte per character when the single-byte encoding reproduces
 * them exactly, otherwise as UTF-16.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace C1.ZenraFen
{
    class BiffWriter
    {
        internal Stream _stream;
        internal BinaryWriter _bw;
        internal ushort _code;

        internal long _fileLength;
        internal event BiffProgressEventHandler Progress;

        static Encoding _encoding;
        static BiffWriter()
        {
            try
            {
                _encoding = Encoding.GetEncoding(1252);
            }
            catch
            {
                _encoding = Encoding.Default;
            }
        }

        internal BiffWriter(Stream stream, long fileLength = -1)
        {
            _fileLength = fileLength;
            _stream = stream;
        }

        internal void Open(BiffCode code)
        {
            var ms = new MemoryStream();
            _bw = new BinaryWriter(ms);
            _code = (ushort)code;
        }
        /// <summary>
        /// The header carries the code and the payload length as little-endian 16-bit values. The
        /// buffer is then dropped, so another Open is needed before further writes.
        /// </summary>
        internal void Close()
        {
            var ms = _bw.BaseStream as MemoryStream;
            var data = ms.ToArray();
            _stream.WriteByte((byte)(_code & 0xFF));
            _stream.WriteByte((byte)(_code >> 8));
            _stream.WriteByte((byte)(data.Length & 0xFF));
            _stream.WriteByte((byte)(data.Length >> 8));
            _stream.Write(data, 0, data.Length);
            _bw = null;
            ms.Dispose();

            if (Progress != null)
            {
                var totalLength = _fileLength;
                // Without a known file length, the total is estimated as 16384 bytes past the
                // current position; for example, 100000 bytes written reports against a total of
                // 116384.
                if (totalLength <= 0)
                {
                    totalLength = _stream.Position + 16384; // arbitrary
                }
                Progress(this, new BiffProgressEventArgs(_stream.Position, totalLength));
            }
        }

        internal void Write(byte value)
        {
            _bw.Write(value);
        }
        internal void Write(byte[] value)
        {
            _bw.Write(value);
        }
        internal void Write(byte[] value, int index, int count)
        {
            _bw.Write(value, index, count);
        }
        internal void Write(short value)
        {
            _bw.Write(value);
        }
        internal void Write(int value)
        {
            _bw.Write(value);
        }
        internal void Write(ushort value)
        {
            _bw.Write(value);
        }
        internal void Write(uint value)
        {
            _bw.Write(value);
        }
        internal void Write(double value)
        {
            _bw.Write(value);
        }

        internal void Write(string value)
        {
            WriteString(null, value, false);
        }
        internal void WriteShortString(string value)
        {
            WriteString(null, value, true);
        }
        internal void Write(BelbeNix book, string value)
        {
            WriteString(book, value, false);
        }

        /// <summary>
        /// Splits value into pieces of 8224 minus freeSize bytes, and each piece after the first
        /// goes in its own CONTINUE record.
        /// </summary>
        internal void Write(byte[] value, int freeSize)
        {
            const int maxRecordSize = 8224;
            int wholeSize = maxRecordSize - freeSize;
            for (int i = 0; i < value.Length;) // increments inside
            {
                // The first piece also counts what the open record already holds. With freeSize 0,
                // 20 buffered bytes and 20000 to write, it takes 8212, then 8224, then 3564 in two
                // CONTINUE records.
                int thisPiece = Math.Min(value.Length - i, wholeSize);
                if (i > 0)
                {
                    Close();
                    Open(BiffCode.CONTINUE);
                } 
                else
                {
                    // want records to be 8224 bytes minus free size, compensate for record header
                    thisPiece = Math.Min(value.Length - i, wholeSize + 8 - (int)_bw.BaseStream.Position);
                }
                _bw.Write(value, i, thisPiece);
                i += thisPiece;
            }
        }

        void WriteString(BelbeNix book, string value, bool byteLength)
        {
            Dictionary<int, int> formatRuns = new Dictionary<int, int>();
            // write default string record, note that it will be converted again
            if (value.Length > short.MaxValue)
            {
                value = value.Substring(0, short.MaxValue);
            }
            bool useAscii;
            var data = GetTextData(value, false, out useAscii);

            // calculate overhead for length and add to actual string data length to be written
            int stringLen = data.Length + 1 + (data.Length == 0 ? 0 : (byteLength ? 1 : 2));
            
            // close this record if there is not enough space, e.g. SET NAME string.Format("=HYPERLINK(\"{0}\",\"{1}\")", target, desc);
            if ((int)_bw.BaseStream.Length + stringLen > 8224 - 10)
            {
                // If the string with its count and option byte would push the record past 8214
                // bytes, it starts in a fresh CONTINUE record instead.
                Close();
                Open(BiffCode.CONTINUE);
            }

            // write count
            if (byteLength)
            {
                // The count is in characters, not bytes.
                _bw.Write((byte)value.Length);
            }
            else
            {
                _bw.Write((short)value.Length);
            }

            // write text, taking care of breaking into CONTINUE as necessary
            int runLen = 8224 - 10;
            // Each chunk of up to 8214 bytes is preceded by its own option byte, 0 for one-byte
            // and 1 for two-byte characters, matching the reader's re-read of an option byte at
            // each CONTINUE. Because 8214 is even, a two-byte character is never split. An empty
            // string writes only its count.
            for (int j = 0; j < data.Length; )
            {
                if (j > 0)
                {
                    Close();
                    Open(BiffCode.CONTINUE);
                }
                int toWrite = Math.Min(runLen, data.Length - j);
                byte options = useAscii ? (byte)0 : (byte)1;
                if (formatRuns.Count > 0)
                {
                    options |= 8;
                }
                _bw.Write(options);
                if (formatRuns.Count > 0)
                {
                    _bw.Write((UInt16)formatRuns.Count);
                }
                _bw.Write(data, j, toWrite);
                j += runLen;
            }
            if (formatRuns.Count > 0)
            {
                foreach (int ich in formatRuns.Keys)
                {
                    _bw.Write((UInt16)ich);
                    _bw.Write((UInt16)(formatRuns[ich]));
                }
            }
        }

        /// <summary>
        /// The one-byte form is chosen only when every character's UTF-16 unit is below 256 and
        /// equals its code page 1252 byte. For example, é stays one byte, while € (1252 byte 0x80,
        /// UTF-16 0x20AC) forces UTF-16. Passing unicode true always returns UTF-16.
        /// </summary>
        private static byte[] GetTextData(string text, bool unicode, out bool ascii)
        {
            var data = Encoding.Unicode.GetBytes(text);
            var datscii = _encoding.GetBytes(text);
            ascii = false;
            if (!unicode && data.Length == datscii.Length * 2)
            {
                ascii = true;
                for (int i = 0; i < datscii.Length; i++)
                {
                    if (data[i * 2] != datscii[i] || data[i * 2 + 1] != 0)
                    {
                        ascii = false;
                        break;
                    }
                }
            }
            return ascii ? datscii : data;
        }

        /// <summary>
        /// True when the text needs two-byte characters.
        /// </summary>
        internal static bool IsUnicode(string text)
        {
            bool ascii;
            GetTextData(text, false, out ascii);
            return !ascii;
        }

        /// <summary>
        /// Writes only the bare character bytes, with no count or option byte, so the caller must
        /// write those.
        /// </summary>
        internal void WriteText(string text, bool unicode)
        {
            bool ascii;
            var data = GetTextData(text, unicode, out ascii);
            _bw.Write(data, 0, data.Length);
        }
    }
}
