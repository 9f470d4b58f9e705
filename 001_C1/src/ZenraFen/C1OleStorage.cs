#region using
using System;
using System.Runtime.InteropServices;
using System.IO;
using OpenMcdf;
#endregion

namespace C1.ZenraFen
{
    /// <summary>
    /// Defines methods that converts a stream to a storage.
    /// ole32 compound files exist only on Windows: the storage is read and written through
    /// OpenMcdf; the ole32 declarations below are kept for reference.
    /// </summary>
    class C1OleStorage : IDisposable
    {
        /// <summary>
        /// Root storage. Every factory ensures it is non-null, and Dispose releases it.
        /// </summary>
        RootStorage _stg;

        /// <summary>
        /// HRESULT of a missing stream, the error the callers test for.
        /// </summary>
        const int STG_E_FILENOTFOUND = unchecked((int)0x80030002);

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
        private C1OleStorage(RootStorage stg)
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
            // The file is opened read-only.
            RootStorage stg = null;
            try
            {
                stg = RootStorage.OpenRead(fileName);
            }
            catch (OpenMcdf.FileFormatException)
            {
            }
            if (stg == null)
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
            // An existing file of the same name is replaced.
            RootStorage stg = RootStorage.Create(fileName);
            if (stg == null)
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
            RootStorage stg = null;
            // The caller's stream stays open when the storage is disposed.
            try
            {
                stg = RootStorage.Open(stream, StorageModeFlags.LeaveOpen);
            }
            catch (OpenMcdf.FileFormatException)
            {
            }
            if (stg == null)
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
            RootStorage stg = RootStorage.Create(stream, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen);
            if (stg == null)
            {
                throw new IOException(Strings.CannotCreateStorageStream);
            }
            return new C1OleStorage(stg);
        }

        /// <summary>
        /// Flush errors are swallowed so the storage is always released. Call only once,
        /// because _stg is null afterwards.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _stg.Flush(true);
            }
            catch (Exception)
            {
            }
            _stg.Dispose();
            _stg = null;
        }

        /// <summary>
        /// Create a new sub level stream
        /// </summary>
        /// <param name="streamName"> The name of a new stream.</param>
        /// <returns>Returns C1OleStream if succeded, or throws a System.ArgumentException if failed.</returns>
        internal C1OleStream CreateStream(string streamName)
        {
            // An existing stream with this name is replaced.
            if (_stg.ContainsEntry(streamName))
                _stg.Delete(streamName);

            CfbStream stream = _stg.CreateStream(streamName);
            if (stream == null)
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
            CfbStream stream = null;
            // A missing stream is reported as ole32 reports it (STG_E_FILENOTFOUND).
            if (!_stg.TryOpenStream(streamName, out stream))
            {
                throw new COMException(string.Format("{0} ({1}).", Strings.CannotOpenStream, streamName), STG_E_FILENOTFOUND);
            }
            if (stream == null)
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
