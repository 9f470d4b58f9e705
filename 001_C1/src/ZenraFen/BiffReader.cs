/*
 * Reads BIFF records, each a code, a size and a payload, either from a raw stream or from an
 * OpaqueRecordList. Read loads the next record and points an internal stream at its payload, and
 * the typed Read methods then consume that payload. ReadByte, ReadBytes and ReadString load
 * further records when the current one runs out, which is how data continued across records is
 * joined. PeekCode looks at the next code without consuming the record. Progress reports the
 * main-stream position after each non-empty record read from the raw stream, when a file length
 * was given.
 */
using System;
using System.IO;
using System.Text;

namespace C1.ZenraFen
{
    class BiffProgressEventArgs : EventArgs
    {
        internal BiffProgressEventArgs(long position, long fileLength)
        {
            FileLength = fileLength;
            Position = position;
        }

        public long FileLength
        {
            get;
            private set;
        }
        public long Position
        {
            get;
            private set;
        }
    }
    class BiffReader
    {
        internal Stream _mainStream;
        internal Stream _stream;
        internal ushort _code;
        internal short _size;
        internal byte[] _buf;
        internal OpaqueRecordList _opaqueTable;
        static Encoding _encoding;

        internal long _fileLength;
        internal event BiffProgressEventHandler Progress;

        static BiffReader()
        {
            // Single-byte text is decoded with code page 1252, or with the platform default
            // encoding if GetEncoding throws.
            try
            {
                _encoding = Encoding.GetEncoding(1252);
            }
            catch
            {
                _encoding = Encoding.Default;
            }
        }

        /// <summary>
        /// Streams records from the raw stream; fileLength only enables Progress events and may
        /// stay at -1.
        /// </summary>
        internal BiffReader(Stream stream, long fileLength = -1)
        {
            _mainStream = _stream = stream;
            _fileLength = fileLength;
        }
        /// <summary>
        /// Wraps one record payload already held in stream, so reads start in it without a call to
        /// Read; _mainStream stays null.
        /// </summary>
        internal BiffReader(Stream stream, BiffCode code)
        {
            _stream = stream;
            _code = (ushort)code;
            _size = (short)stream.Length;
        }
        /// <summary>
        /// Pulls records from the opaque table rather than from a stream; the table's current
        /// record supplies the code and stream holds its payload.
        /// </summary>
        internal BiffReader(Stream stream, OpaqueRecordList opaqueTable)
        {
            _stream = stream;
            _opaqueTable = opaqueTable;
            _code = (ushort)opaqueTable.CurrentRecord.Code;
            _size = (short)stream.Length;
        }

        internal void Read()
        {
            if (_opaqueTable != null)
            {
                var rec = _opaqueTable.NextRecord();
                _code = (ushort)rec.Code;
                if (_code == 0x0866)
                {
                    // chart objects have 14 byte header
                    _size = (short)(rec.Buffer.Length - 14);
                    _buf = new byte[_size];
                    Array.Copy(rec.Buffer, 14, _buf, 0, _size);
                }
                else
                {
                    _buf = rec.Buffer;
                    _size = (short)_buf.Length;
                }
                _stream = new MemoryStream(_buf, 0, _size);
                return;
            }

            // A record header is a little-endian 2-byte code followed by a 2-byte size. At end of
            // stream ReadByte returns -1, so the size becomes -1 + (-1 << 8) = -257 and the
            // exception below is thrown.
            _code = (ushort)(_mainStream.ReadByte() + (_mainStream.ReadByte() << 8));
            int size = _mainStream.ReadByte() + (_mainStream.ReadByte() << 8);
            // Sizes above short.MaxValue are rejected because the size is held in a short.
            if (size < 0 || size > short.MaxValue)
            {
                throw new InvalidDataException("Invalid record size.");
            }
            _size = (short)size;
            if (_size > 0)
            {
                if (_buf == null || _buf.Length < _size)
                {
                    _buf = new byte[_size];
                }
                _mainStream.Read(_buf, 0, _size);
                // _buf is reused and only grown, so this stream exposes just the first _size
                // bytes, keeping reads out of leftover bytes from an earlier, longer record.
                _stream = new MemoryStream(_buf, 0, _size);

                if (Progress != null && _fileLength > 0)
                {
                    Progress(this, new BiffProgressEventArgs(_mainStream.Position, _fileLength));
                }
            }
        }

        /// <summary>
        /// Copies just the current payload, since _buf may be longer than _size after reuse.
        /// </summary>
        internal byte[] CopyBuffer()
        {
            var data = new byte[_size];
            Array.Copy(_buf, data, data.Length);
            return data;
        }
        internal BiffCode PeekCode()
        {
            if (_opaqueTable != null)
            {
                // NextRecord advances the table, so the index is saved and put back to leave the
                // current record unchanged.
                var currentIndex = _opaqueTable._currentIndex;
                var rec = _opaqueTable.NextRecord();
                // restore current record
                _opaqueTable._currentIndex = currentIndex;
                if (rec == null)
                {
                    // reached end of table, return any valid code
                    return BiffCode.BOF;
                }
                return rec.Code;
            }
            // streaming
            ushort code = (ushort)(_mainStream.ReadByte() + (_mainStream.ReadByte() << 8));
            _mainStream.Position -= 2;
            return (BiffCode)code;
        }

        internal BiffCode Code
        {
            get
            {
                return (BiffCode)_code;
            }
        }
        internal short Size
        {
            get
            {
                return _size;
            }
        }
        /// <summary>
        /// Offset within the current record's payload, not within the file.
        /// </summary>
        internal long Position
        {
            get
            {
                return _stream.Position;
            }
            set
            {
                _stream.Position = value;
            }
        }

        internal byte ReadByte()
        {
            // When the current record is used up, the next one is loaded first, so a byte that
            // opens a CONTINUE record is returned seamlessly.
            if (Size - Position < 1)
            {
                Read();
            }
            return (byte)_stream.ReadByte();
        }
        internal byte[] ReadBytes(int count)
        {
            return ReadBytes(count, true);
        }
        /// <summary>
        /// Copies from the current record up to its end and, when readContinue is true, keeps
        /// loading records until count bytes are gathered; with readContinue false the result can
        /// be shorter than count.
        /// </summary>
        internal byte[] ReadBytes(int count, bool readContinue)
        {
            using (MemoryStream ms = new MemoryStream(count))
            {
                const int bufLen = 4096 * 2 + 32;
                var buf = new byte[Math.Min(count, bufLen)];
                while (true)
                {
                    // n is 0 when the record is already used up, and the loop then just moves on
                    // to the next record.
                    int n = Math.Min(count, _size - (int)Position);
                    _stream.Read(buf, 0, n);
                    ms.Write(buf, 0, n);
                    count -= n;
                    if (count <= 0 || !readContinue)
                    {
                        break;
                    }
                    Read();
                }
                return ms.ToArray();
            }
        }
        internal short ReadInt16()
        {
            using (MemoryStream ms = new MemoryStream(ReadBytes(2)))
            using (BinaryReader br = new BinaryReader(ms))
            {
                return br.ReadInt16();
            }
        }
        internal int ReadInt32()
        {
            using (MemoryStream ms = new MemoryStream(ReadBytes(4)))
            using (BinaryReader br = new BinaryReader(ms))
            {
                return br.ReadInt32();
            }
        }
        internal ushort ReadUInt16()
        {
            using (MemoryStream ms = new MemoryStream(ReadBytes(2)))
            using (BinaryReader br = new BinaryReader(ms))
            {
                return br.ReadUInt16();
            }
        }
        internal uint ReadUInt32()
        {
            using (MemoryStream ms = new MemoryStream(ReadBytes(4)))
            using (BinaryReader br = new BinaryReader(ms))
            {
                return br.ReadUInt32();
            }
        }
        internal double ReadDouble()
        {
            using (MemoryStream ms = new MemoryStream(ReadBytes(8)))
            using (BinaryReader br = new BinaryReader(ms))
            {
                return br.ReadDouble();
            }
        }
        internal double ReadRK()
        {
            // [RK Value 1408]
            return ToRK(ReadInt32());
        }
        internal string ReadString()
        {
            return ReadString(null, false, -1);
        }
        internal string ReadString(bool byteLength)
        {
            return ReadString(null, true, -1);
        }
        internal string ReadString(int len)
        {
            return ReadString(null, false, len);
        }
        internal string ReadString(BelbeNix book)
        {
            return ReadString(book, false, -1);
        }
        internal ushort ReadIXFE()
        {
            return ReadUInt16();
        }

        /// <summary>
        /// A negative len means the character count is read first, as one byte or as a 16-bit
        /// value.
        /// </summary>
        string ReadString(BelbeNix book, bool bytesNeeded, int len)
        {
            if (_size == 0)
            {
                return string.Empty;
            }
            if (len < 0)
            {
                len = (bytesNeeded) ? ReadByte() : ReadInt16();

                if (len == 0 && Size == Position)
                {
                    // message in [MS-XLS 2.5.295] page 310 says this should be a string but
                    // then examples show an example of a real string that encodes to empty 
                    // data (at end of the "Gridlines" PLV record, which could contain an empty string)
                    return string.Empty;
                }
            }

            // Option bits: 0x1 two bytes per character, 0x4 a 32-bit extended data size follows,
            // 0x8 a 16-bit rich-text run count follows.
            byte bits = ReadByte();
            bool unicode = (bits & 0x1) != 0;
            bool extended = (bits & 0x4) != 0;
            int phoetic = (bits & 0x8) == 0 ? 0 : ReadUInt16();
            int rtf = extended ? ReadInt32() : 0;
            // ReadText stops at the record end, so a string split across records returns fewer
            // than len characters. The next record is then loaded and the rest read recursively
            // with len known, which reads that record's own option byte, so each piece can switch
            // character width. Example: len 10 with 6 characters left in the record reads 6, then
            // 4 from the next record.
            string s = ReadText(unicode, len);
            if (s.Length < len)
            {
                Read();
                s += ReadString(book, bytesNeeded, len - s.Length);
            }
            // After the text, the count from the 0x8 flag is skipped at 4 bytes per entry, and the
            // size from the 0x4 flag is skipped as that many bytes.
            if (phoetic > 0)
            {
                ReadBytes(phoetic * 4);
            }
            if (rtf > 0)
            {
                ReadBytes(rtf);
            }
            return s;
        }

        /// <summary>
        /// len counts characters: two bytes each when unicode, otherwise one byte decoded with the
        /// single-byte encoding.
        /// </summary>
        internal string ReadText(bool unicode, int len)
        {
            var buf = ReadBytes(unicode ? len * 2 : len, false);
            if (!unicode)
            {
                return _encoding.GetString(buf);
            }
            return Encoding.Unicode.GetString(buf);
        }

        /// <summary>
        /// If bit 1 is set, the value is a signed integer rk &gt;&gt; 2, so 0x1F6 gives 125.
        /// Otherwise rk with its low two bits cleared becomes the high 32 bits of a double whose
        /// low 32 bits are zero, so 0x3FF00000 gives 1.0. Bit 0 then divides by 100, so 0x1F7 gives
        /// 1.25.
        /// </summary>
        internal static double ToRK(int rk)
        {
            double d = 0;
            if ((rk & 0x02) != 0)
            {
                d = rk >> 2;
            }
            else
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryWriter bw = new BinaryWriter(ms);
                    bw.Write((int)0);
                    bw.Write((int)(rk & ~0x00000003));
                    ms.Position = 0;
                    d = new BinaryReader(ms).ReadDouble();
                }
            }
            if ((rk & 0x01) != 0)
            {
                d /= 100.0;
            }
            return d;
        }
    }
}
