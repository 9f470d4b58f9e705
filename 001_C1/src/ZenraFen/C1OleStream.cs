/*
 * Wraps an OpenMcdf CfbStream as a System.IO.Stream, handing each read, write, seek, flush and
 * length call straight to it, and declares the COM ILockBytes interface next to it. The three
 * capability properties check for a null stream first, so they report false after disposal instead
 * of reaching the released stream. Dispose releases the wrapped stream only when called with
 * disposing true, then clears the field so that any later call finds nothing left to release.
 */
#region using
using System;
using System.IO;
using System.Runtime.InteropServices;
using OpenMcdf;
#endregion

namespace C1.ZenraFen
{
    /// <summary>
    /// A stream of a compound file (C1OleStorage): the Workbook, BOOK or XML stream of an .xls.
    /// </summary>
    class C1OleStream : Stream, IDisposable
    {
        /// <summary>
        /// Stream of the storage; null once disposed.
        /// </summary>
        CfbStream _stream;

        /// <summary>
        /// The wrapper takes ownership of the given stream: disposing the wrapper also disposes
        /// this stream.
        /// </summary>
        internal C1OleStream(CfbStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// The null check runs first, so a disposed wrapper answers false and never touches the
        /// stream it released.
        /// </summary>
        public override bool CanRead
        {
            get { return _stream != null && _stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return _stream != null && _stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return _stream != null && _stream.CanWrite; }
        }

        public override long Length
        {
            get { return _stream.Length; }
        }

        public override long Position
        {
            get { return _stream.Position; }
            set { _stream.Position = value; }
        }

        public override void Flush()
        {
            _stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }

        /// <summary>
        /// The field is cleared after disposal, which makes a second Dispose call do nothing and
        /// turns the three capability properties to false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// COM ILockBytes: the byte array under a compound file (see the ole32 declarations of
    /// C1OleStorage).
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0000000a-0000-0000-C000-000000000046")]
    internal interface ILockBytes
    {
        /// <summary>
        /// The methods follow the IUnknown vtable order of ILockBytes. SizeParamIndex = 2 tells the
        /// marshaller that cb gives the number of bytes to copy for pv.
        /// </summary>
        void ReadAt(long ulOffset, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb, out int pcbRead);
        void WriteAt(long ulOffset, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb, out int pcbWritten);
        void Flush();
        void SetSize(long cb);
        void LockRegion(long libOffset, long cb, int dwLockType);
        void UnlockRegion(long libOffset, long cb, int dwLockType);
        void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag);
    }
}
