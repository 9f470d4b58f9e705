#region using
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
#endregion

namespace C1.ZenraFen
{
    /// <summary>
    /// Defines methods that converts a stream to a storage.
    /// </summary>
    class C1OleStorage : IDisposable
    {
        /// <summary>
        /// Root storage. Every factory ensures it is non-null, and Dispose releases it.
        /// </summary>
        UCOMIStorage _stg;

        /// <summary>
        /// These return an HRESULT. Callers treat any non-zero result, or a null storage, as
        /// failure.
        /// </summary>
        [DllImport("OLE32.DLL", EntryPoint = "StgCreateDocfileOnILockBytes")]
#pragma warning disable 618 // UCOMIStorage, LockByteStream etc
        private static extern int
            StgCreateDocfileOnILockBytes(
                ILockBytes plkbyt, int grfMode, int reserved, out UCOMIStorage storage);
        
        [DllImport("OLE32.DLL", EntryPoint = "StgOpenStorageOnILockBytes")]
        private static extern int
            StgOpenStorageOnILockBytes(
                ILockBytes plkbyt, 
                UCOMIStorage pStgPriority, 
                int grfMode, nint snbExclude, int reserved, out UCOMIStorage storage);
            
        [DllImport("OLE32.DLL", EntryPoint = "StgCreateDocfile")]
        private static extern int
            StgCreateDocfile(
                [MarshalAs(UnmanagedType.LPWStr)]
                string wcsName, int grfMode, int reserved, out UCOMIStorage storage);
        
        [DllImport("OLE32.DLL", EntryPoint = "StgOpenStorage")]
        private static extern int
            StgOpenStorage(
                [MarshalAs(UnmanagedType.LPWStr)]
                string wcsName, nint pstgPriority,
                int grfMode, nint snbExclude, int reserved, out UCOMIStorage storage);
#pragma warning restore 618
        /// <summary>
        /// Private, so instances come only from the factories, which throw rather than wrap a null
        /// storage.
        /// </summary>
        private C1OleStorage(UCOMIStorage stg)
        {
            _stg = stg;
        }

        /// <summary>
        /// Opens an existing file as a compound file (a.k.a. structured storage, or ole storage, etc.).
        /// </summary>
        /// <param name="fileName">
        /// The name of the existing file.
        /// </param>
        /// <returns>
        /// Returns C1OleStorage if succeded, or throws a System.IO.IOExcpetion if failed.
        /// </returns>
        internal static C1OleStorage Open(string fileName)
        {
            // STGM_READ and STGM_DIRECT are 0, so this opens read-only in direct mode with only
            // the priority bit set.
            var mode = STGM_PRIORITY;
            UCOMIStorage stg = null;
            if (StgOpenStorage(fileName, IntPtr.Zero, mode,
                                       IntPtr.Zero, 0, out stg) != 0 || stg == null)
            {
                throw new IOException(Strings.CannotOpenStorageFile);
            }
            return new C1OleStorage(stg);
        }

        /// <summary>
        /// Creates a compound file (a.k.a. structured storage, or ole storage, etc.) and return its root storage object.
        /// </summary>
        /// <param name="fileName">
        /// The name of a new file. If a file with the specified name already exists, Create
        /// overrides it.
        /// </param>
        /// <returns>
        /// Returns C1OleStorage if succeded, or throws a System.IO.IOExcpetion if failed.
        /// </returns>
        internal static C1OleStorage Create(string fileName)
        {
            // STGM_CREATE replaces an existing file of the same name. Exclusive sharing is paired
            // with read-write access.
            var mode = STGM_READWRITE | STGM_SHARE_EXCLUSIVE | STGM_CREATE;
            UCOMIStorage stg = null;
            if (StgCreateDocfile(fileName, mode, 0, out stg) != 0 || stg == null)
            {
                throw new IOException(Strings.CannotCreateStorageFile);
            }
            return new C1OleStorage(stg);
        }

        /// <summary>
        /// Opens an existing stream as a compound file (a.k.a. structured storage, or ole storage, etc.) 
        /// and returns its root storage object.
        /// </summary>
        /// <param name="stream">
        /// The exsisting stream.
        /// </param>
        /// <returns>
        /// Returns C1OleStorage if succeded, or throws a System.IO.IOExcpetion if failed.
        /// </returns>
        internal static C1OleStorage Open(Stream stream)
        {
            var mode = STGM_PRIORITY;
            UCOMIStorage stg = null;
            // The stream is wrapped as ILockBytes. The null argument means there is no priority
            // storage.
            if (StgOpenStorageOnILockBytes(new LockByteStream(stream), null, mode,
                                                 IntPtr.Zero, 0, out stg) != 0 || stg == null)
            {
                throw new IOException(Strings.CannotOpenStorageFile);
            }
            return new C1OleStorage(stg);
        }

        /// <summary>
        /// Creates a compound file (a.k.a. structured storage, or ole storage, etc.) on a stream
        /// and returns its root storage object.
        /// </summary>
        /// <param name="stream">
        /// The pointer to the inner stream.
        /// </param>
        /// <returns>
        /// Returns C1OleStorage if succeded, or throws a System.IO.IOExcpetion if failed.
        /// </returns>
        internal static C1OleStorage Create(Stream stream)
        {
            var mode = STGM_READWRITE | STGM_SHARE_EXCLUSIVE | STGM_CREATE;
            UCOMIStorage stg = null;
            if (StgCreateDocfileOnILockBytes(new LockByteStream(stream), mode, 0, out stg) != 0 || stg == null)
            {
                throw new IOException(Strings.CannotCreateStorageStream);
            }
            return new C1OleStorage(stg);
        }

        /// <summary>
        /// Commit errors are swallowed so the COM object is always released. Call only once,
        /// because _stg is null afterwards.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _stg.Commit(0);
            }
            catch (Exception)
            {
            }
            Marshal.FinalReleaseComObject(_stg);
            _stg = null;
        }

        /// <summary>
        /// Create a new sub level stream
        /// </summary>
        /// <param name="streamName"> The name of a new stream.</param>
        /// <returns>Returns C1OleStream if succeded, or throws a System.ArgumentException if failed.</returns>
        internal C1OleStream CreateStream(string streamName)
        {
            // Same mode as for the root, so an existing stream with this name is replaced.
            const int mode = STGM_READWRITE | STGM_SHARE_EXCLUSIVE | STGM_CREATE;

            IStream stream = null;
            if (_stg.CreateStream(streamName, mode, 0, 0, out stream) != 0 || stream == null)
            {
                throw new ArgumentException(string.Format("{0} ({1}).", Strings.CannotCreateStream, streamName));
            }
            return new C1OleStream(stream);
        }

        /// <summary>
        /// Opens an existing stream.
        /// </summary>
        /// <param name="streamName">The name of an existing stream.</param>
        /// <returns>Returns C1OleStream if succeded, or throws a System.ArgumentException if failed.</returns>
        internal C1OleStream OpenStream(string streamName)
        {
            IStream stream = null;
            // STGM_READ is 0, so this opens the stream read-only with exclusive sharing.
            if (_stg.OpenStream(streamName, IntPtr.Zero, STGM_SHARE_EXCLUSIVE, 0, out stream) != 0 || stream == null)
            {
                throw new ArgumentException(string.Format("{0} ({1}).", Strings.CannotOpenStream, streamName));
            }
            return new C1OleStream(stream);
        }

        /// <summary>
        /// DIRECT, READ and FAILIFTHERE are zero-valued defaults, so ORing them into a mode changes
        /// nothing.
        /// </summary>
        internal const int STGM_DIRECT = 0x00000000;
        internal const int STGM_TRANSACTED = 0x00010000;
        internal const int STGM_SIMPLE = 0x08000000;
        internal const int STGM_READ = 0x00000000;
        internal const int STGM_WRITE = 0x00000001;
        internal const int STGM_READWRITE = 0x00000002;
        internal const int STGM_SHARE_DENY_NONE = 0x00000040;
        internal const int STGM_SHARE_DENY_READ = 0x00000030;
        internal const int STGM_SHARE_DENY_WRITE = 0x00000020;
        internal const int STGM_SHARE_EXCLUSIVE = 0x00000010;
        internal const int STGM_PRIORITY = 0x00040000;
        internal const int STGM_DELETEONRELEASE = 0x04000000;
        internal const int STGM_CREATE = 0x00001000;
        internal const int STGM_CONVERT = 0x00020000;
        internal const int STGM_FAILIFTHERE = 0x00000000;
        internal const int STGM_NOSNAPSHOT = 0x00200000;  
    }
}
