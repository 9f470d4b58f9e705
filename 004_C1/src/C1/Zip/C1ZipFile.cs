using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace C1.Zip
{
    /// <summary>
    /// A zip archive on a file or a stream, opened to read its entries or created to add entries.
    /// A created archive is complete on its stream after every added entry (the central directory
    /// is rewritten after the new entry), so callers may leave it without closing it.
    /// Streams passed in by the caller stay open when the archive is closed.
    /// </summary>
    public class C1ZipFile : IDisposable
    {
        private Stream _stream;
        private bool _ownStream;
        private ZipArchive _archive;
        private long _start;
        private long _dirOffset;
        private C1ZipEntryCollection _entries;
        private static uint[] s_crcTable;

        public C1ZipFile(string fileName)
            : this(fileName, false)
        {
        }

        public C1ZipFile(string fileName, bool create)
            : this(create ? File.Create(fileName) : File.OpenRead(fileName), create)
        {
            _ownStream = true;
        }

        public C1ZipFile(Stream stream)
            : this(stream, false)
        {
        }

        public C1ZipFile(Stream stream, bool create)
        {
            _stream = stream;
            _entries = new C1ZipEntryCollection(this);
            CompressionLevel = CompressionLevelEnum.DefaultCompression;
            if (create)
            {
                _start = _dirOffset = stream.Position;
                WriteDirectory();
                return;
            }
            try
            {
                _archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
                foreach (ZipArchiveEntry e in _archive.Entries)
                    _entries.List.Add(new C1ZipEntry(e.FullName, e.Length, e));
            }
            catch (InvalidDataException ex)
            {
                throw new ZipFileException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets or sets the compression level of the entries added from now on.
        /// </summary>
        public CompressionLevelEnum CompressionLevel { get; set; }

        public C1ZipEntryCollection Entries
        {
            get { return _entries; }
        }

        public void Close()
        {
            if (_archive != null)
                _archive.Dispose();
            _archive = null;
            if (_stream != null)
            {
                if (_ownStream)
                    _stream.Dispose();
                else if (_stream.CanWrite)
                    _stream.Flush();
            }
            _stream = null;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Writes the rest of <paramref name="source"/> as a deflated entry after the last one,
        /// then the central directory.
        /// </summary>
        internal void Add(Stream source, string name)
        {
            if (_archive != null)
                throw new NotSupportedException("The zip file was opened for reading.");
            MemoryStream raw = new MemoryStream();
            source.CopyTo(raw);
            byte[] data = raw.GetBuffer();
            int length = (int)raw.Length;
            MemoryStream packed = new MemoryStream();
            using (DeflateStream ds = new DeflateStream(packed, C1ZStreamWriter.ToLevel(CompressionLevel), true))
                ds.Write(data, 0, length);

            C1ZipEntry entry = new C1ZipEntry(name.Replace('\\', '/'), length, null);
            entry.Crc32 = Crc32(data, length);
            entry.SizeCompressed = packed.Length;
            entry.Offset = _dirOffset - _start;
            entry.Date = DateTime.Now;

            _stream.Position = _dirOffset;
            using (BinaryWriter w = new BinaryWriter(_stream, Encoding.UTF8, true))
                WriteHeader(w, entry, false);
            packed.WriteTo(_stream);
            _dirOffset = _stream.Position;
            _entries.List.Add(entry);
            WriteDirectory();
        }

        private void WriteDirectory()
        {
            _stream.Position = _dirOffset;
            using (BinaryWriter w = new BinaryWriter(_stream, Encoding.UTF8, true))
            {
                foreach (C1ZipEntry e in _entries.List)
                    WriteHeader(w, e, true);
                long size = _stream.Position - _dirOffset;
                w.Write(0x06054b50u);
                w.Write(0u); // this disk, disk of the directory
                w.Write((ushort)_entries.List.Count);
                w.Write((ushort)_entries.List.Count);
                w.Write((uint)size);
                w.Write((uint)(_dirOffset - _start));
                w.Write((ushort)0); // comment length
            }
            _stream.Flush();
        }

        /// <summary>
        /// Writes the local header of an entry or, with <paramref name="central"/>, its central
        /// directory record (the same fields plus the offset of the local header).
        /// </summary>
        private static void WriteHeader(BinaryWriter w, C1ZipEntry e, bool central)
        {
            byte[] name = Encoding.UTF8.GetBytes(e.FileName);
            DateTime d = e.Date;
            w.Write(central ? 0x02014b50u : 0x04034b50u);
            if (central)
                w.Write((ushort)20); // made by
            w.Write((ushort)20); // needed to extract
            w.Write((ushort)0x0800); // names in UTF-8
            w.Write((ushort)8); // deflate
            w.Write((ushort)((d.Hour << 11) | (d.Minute << 5) | (d.Second / 2)));
            w.Write((ushort)(((d.Year - 1980) << 9) | (d.Month << 5) | d.Day));
            w.Write(e.Crc32);
            w.Write((uint)e.SizeCompressed);
            w.Write((uint)e.SizeUncompressed);
            w.Write((ushort)name.Length);
            w.Write((ushort)0); // extra field
            if (central)
            {
                w.Write((ushort)0); // comment
                w.Write((ushort)0); // disk
                w.Write((ushort)0); // internal attributes
                w.Write(0u); // external attributes
                w.Write((uint)e.Offset);
            }
            w.Write(name);
        }

        private static uint Crc32(byte[] data, int length)
        {
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < length; i++)
                crc = s_crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return ~crc;
        }
    }

    /// <summary>
    /// The entries of a <see cref="C1ZipFile"/>.
    /// </summary>
    public class C1ZipEntryCollection : IEnumerable<C1ZipEntry>
    {
        private C1ZipFile _zip;
        internal List<C1ZipEntry> List = new List<C1ZipEntry>();

        internal C1ZipEntryCollection(C1ZipFile zip)
        {
            _zip = zip;
        }

        /// <summary>
        /// Gets the entry with the given name, whose folders may be separated by '\' or '/';
        /// null if there is none.
        /// </summary>
        public C1ZipEntry this[string name]
        {
            get
            {
                name = name.Replace('\\', '/');
                foreach (C1ZipEntry e in List)
                    if (string.Equals(e.FileName.Replace('\\', '/'), name, StringComparison.OrdinalIgnoreCase))
                        return e;
                return null;
            }
        }

        /// <summary>
        /// Adds an entry holding the data of <paramref name="source"/> from its current position.
        /// </summary>
        public void Add(Stream source, string name)
        {
            _zip.Add(source, name);
        }

        /// <summary>
        /// Opens a stream whose data becomes the entry <paramref name="name"/> when it is closed.
        /// The data is kept in memory, or with <paramref name="useMemory"/> false in a temporary
        /// file, until then.
        /// </summary>
        public Stream OpenWriter(string name, bool useMemory)
        {
            Stream buffer = useMemory ? new MemoryStream() : (Stream)new FileStream(Path.GetTempFileName(), FileMode.Create,
                FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
            return new EntryWriter(this, name, buffer);
        }

        public IEnumerator<C1ZipEntry> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return List.GetEnumerator();
        }

        private class EntryWriter : Stream
        {
            private C1ZipEntryCollection _owner;
            private string _name;
            private Stream _buffer;

            public EntryWriter(C1ZipEntryCollection owner, string name, Stream buffer)
            {
                _owner = owner;
                _name = name;
                _buffer = buffer;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && _buffer != null)
                {
                    _buffer.Position = 0;
                    _owner.Add(_buffer, _name);
                    _buffer.Dispose();
                    _buffer = null;
                }
                base.Dispose(disposing);
            }

            public override void Write(byte[] buffer, int offset, int count) { _buffer.Write(buffer, offset, count); }
            public override void Flush() { _buffer.Flush(); }
            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return _buffer != null; } }
            public override long Length { get { return _buffer.Length; } }
            public override long Position
            {
                get { return _buffer.Position; }
                set { throw new NotSupportedException(); }
            }
            public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }

    /// <summary>
    /// One file in a <see cref="C1ZipFile"/>.
    /// </summary>
    public class C1ZipEntry
    {
        private ZipArchiveEntry _entry;
        internal uint Crc32;
        internal long SizeCompressed;
        internal long Offset;
        internal DateTime Date;

        internal C1ZipEntry(string fileName, long sizeUncompressed, ZipArchiveEntry entry)
        {
            FileName = fileName;
            SizeUncompressed = sizeUncompressed;
            _entry = entry;
        }

        /// <summary>
        /// Gets the name of the entry, with '/' between folders.
        /// </summary>
        public string FileName { get; private set; }

        public long SizeUncompressed { get; private set; }

        /// <summary>
        /// Gets <see cref="FileAttributes.Directory"/> for a folder entry (a name that ends with '/').
        /// </summary>
        public FileAttributes Attributes
        {
            get { return FileName.EndsWith("/") ? FileAttributes.Directory : FileAttributes.Normal; }
        }

        /// <summary>
        /// Opens a stream that reads the uncompressed data of an entry of an opened archive. The
        /// stream knows its length and can seek (readers of document parts ask for both).
        /// </summary>
        public Stream OpenReader()
        {
            if (_entry == null)
                throw new NotSupportedException("Entries of a zip file being created cannot be read.");
            MemoryStream ms = new MemoryStream();
            using (Stream s = _entry.Open())
                s.CopyTo(ms);
            ms.Position = 0;
            return ms;
        }
    }

    /// <summary>
    /// Raised when a stream or file opened as a zip file is not a valid zip archive.
    /// </summary>
    public class ZipFileException : IOException
    {
        public ZipFileException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
