/*
 * Provides a Stream over a Windows AF_UNIX socket opened through raw Winsock calls. The
 * constructor starts Winsock once per process, creates and connects the socket, and hands it to a
 * SafeHandle that closes it on disposal. Reads are asynchronous only: ReadAsync polls the queued
 * byte count every 50 ms and treats an empty queue plus a zero-byte peek as end of stream. Writes
 * are single synchronous send calls. Seeking, length and synchronous Read throw
 * NotSupportedException. NetNativeMethods holds the ws2_32 imports, constants and marshalled
 * structures that the stream uses.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Win32.SafeHandles;

namespace MibeRex.Helpers
{
    internal class UdsNetworkStream : Stream
    {
        /// <summary>
        /// Owns the native socket; disposing it calls closesocket through ReleaseHandle.
        /// </summary>
        private readonly SafeSocketHandle _socketHandle;
        private readonly ILogger? _logger;
        /// <summary>
        /// Process-wide lock and flag so that WSAStartup runs only once across all instances.
        /// </summary>
        private static readonly object _wsaLock = new object();
        private static bool _wsaInitialized = false;
        private bool _disposed;

        // Constructor: Connect to a Unix domain socket on Windows
        public UdsNetworkStream(string socketPath, ILogger? logger)
        {
            // Both null and empty paths throw ArgumentNullException.
            if (string.IsNullOrEmpty(socketPath))
                throw new ArgumentNullException(nameof(socketPath));
            // Overlong paths are rejected before any native call is made.
            if (socketPath.Length > NetNativeMethods.ADDR_SZ)
                throw new ArgumentException($"Socket path too long (max {NetNativeMethods.ADDR_SZ} characters)", nameof(socketPath));

            _logger = logger;
            // Must run before WSASocketW, since Winsock calls fail until WSAStartup has succeeded.
            InitializeWinsock();

            IntPtr sock = IntPtr.Zero;
            try
            {
                sock = NetNativeMethods.WSASocketW(NetNativeMethods.AF_UNIX, NetNativeMethods.SOCK_STREAM, 0, IntPtr.Zero, 0, NetNativeMethods.WSA_FLAG_OVERLAPPED);
                if (sock == new IntPtr(NetNativeMethods.INVALID_SOCKET))
                    throw new SocketException(Marshal.GetLastWin32Error());
                byte[] sockAddr = ConvertToSockAddrUn(socketPath);
                // The error code is read immediately, before any other P/Invoke call can overwrite
                // it.
                if (NetNativeMethods.connect(sock, sockAddr, sockAddr.Length) != 0)
                    throw new IOException("Failed to connect to Unix domain socket",
                        new SocketException(Marshal.GetLastWin32Error()));

                // From here on, the SafeHandle owns the socket; before this point, the catch block
                // is responsible for closing it.
                _socketHandle = new SafeSocketHandle(sock, ownsHandle: true);
            }
            catch
            {
                // Closes the raw socket on any failure after creation, because no SafeHandle owns
                // it yet.
                if (sock != IntPtr.Zero)
                    NetNativeMethods.closesocket(sock);
                throw;
            }
        }

        // Stream properties
        public override bool CanRead => !_disposed;
        public override bool CanSeek => false;
        public override bool CanWrite => !_disposed;
        public override long Length => throw new NotSupportedException("Seeking is not supported");
        public override long Position
        {
            get => throw new NotSupportedException("Seeking is not supported");
            set => throw new NotSupportedException("Seeking is not supported");
        }
        /// <summary>
        /// Nothing to flush, because Write hands bytes straight to send.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Returns as soon as any bytes are queued, which may be fewer than count. Example: with 30
        /// bytes queued and count 100, recv is asked for 30 and the method returns 30. It returns 0
        /// only when the peer has closed.
        /// </summary>
        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(UdsNetworkStream));
            ValidateBuffer(buffer, offset, count);

            // Cancellation is checked before each poll; Task.Delay with the same token also throws
            // when cancellation is requested during a wait.
            while (!cancellationToken.IsCancellationRequested)
            {
                int available = 0;
                // FIONREAD reports how many bytes are queued without consuming them.
                if (NetNativeMethods.ioctlsocket(_socketHandle.DangerousGetHandle(),
                        NetNativeMethods.FIONREAD, ref available) == NetNativeMethods.SOCKET_ERROR)
                {
                    int fioreadError = Marshal.GetLastWin32Error();
                    // A would-block result is tolerated; available stays 0 and the loop goes on to
                    // poll.
                    if (fioreadError != NetNativeMethods.WSAEWOULDBLOCK)
                    {
                        _logger?.LogError(
                            "UDS READ FAILURE: ioctlsocket(FIONREAD) failed. Error={err}, SocketHandle=0x{handle:X}, Available={isAvailable}, Thread={thread}, StackTrace={stackTrace}",
                            fioreadError, _socketHandle.DangerousGetHandle(), available, Environment.CurrentManagedThreadId,
                            Environment.StackTrace);
                        throw new IOException($"Socket error while checking available data",
                            new SocketException(fioreadError));
                    }
                }

                if (available == 0)
                {
                    // An empty queue can also mean the peer has closed, which reads as end of stream.
                    if (PeerClosed())
                        return 0;
                    await Task.Delay(50, cancellationToken).ConfigureAwait(false);
                    continue;
                }

                // Receives into a temporary array and then copies to the caller's offset, because
                // recv writes from the start of the array it is given.
                byte[] internalBuffer = new byte[count];
                // Asking for at most the queued amount keeps this recv from waiting for more data.
                int received = NetNativeMethods.recv(_socketHandle.DangerousGetHandle(), internalBuffer, Math.Min(available, count), 0);
                if (received == NetNativeMethods.SOCKET_ERROR)
                {
                    int wsaerr = Marshal.GetLastWin32Error();
                    if (wsaerr != NetNativeMethods.WSAEWOULDBLOCK)
                    {
                        _logger?.LogError(
                            "UDS RECV FAILURE: recv() failed. Error={err}, Requested={req}, Thread={thread}, StackTrace={stackTrace}",
                            wsaerr, Math.Min(available, count), Environment.CurrentManagedThreadId,
                            Environment.StackTrace);
                        throw new IOException($"Receive operation failed", new SocketException(wsaerr));
                    }
                    // A would-block result retries at once, without the 50 ms delay.
                    continue;
                }

                Buffer.BlockCopy(internalBuffer, 0, buffer, offset, received);
                return received;
            }

            // Reached only after cancellation was requested, so this throws
            // OperationCanceledException.
            cancellationToken.ThrowIfCancellationRequested();
            return 0;
        }
        
        
        // Stream methods
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(UdsNetworkStream));
            ValidateBuffer(buffer, offset, count);
            int sent;
            // At offset 0 the caller's array is passed as is; otherwise the slice is copied so
            // that send starts at element 0. Example: offset 4 and count 10 copy buffer[4..14)
            // into a new 10-byte array.
            if (offset > 0)
            {
                byte[] internalBuffer = new byte[count];
                Buffer.BlockCopy(buffer, offset, internalBuffer, 0, count);
                sent = NetNativeMethods.send(_socketHandle.DangerousGetHandle(), internalBuffer, count, 0);
            }
            else
                sent = NetNativeMethods.send(_socketHandle.DangerousGetHandle(), buffer, count, 0);

            if (sent == NetNativeMethods.SOCKET_ERROR)
            {
                var lastWinServerError = Marshal.GetLastWin32Error();
                _logger?.LogError(
                    "UDS WRITE FAILURE: send() failed. Error={err}, SocketHandle=0x{handle:X}, Offset={offset}, Count={count}, BytesSent={sent}Thread={thread}, StackTrace={stackTrace}",
                    lastWinServerError ,_socketHandle.DangerousGetHandle(), offset, count, sent,
                    Environment.CurrentManagedThreadId, Environment.StackTrace);

                throw new IOException($"Send operation failed", new SocketException(Marshal.GetLastWin32Error()));
            }
        }

        /// <summary>
        /// Only the asynchronous read path is implemented.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
            => throw new NotSupportedException("Synchronous reading is not supported");

        public override long Seek(long offset, SeekOrigin origin)
            => throw new NotSupportedException("Seeking is not supported");

        public override void SetLength(long value)
            => throw new NotSupportedException("Setting length is not supported");

        /// <summary>
        /// The _disposed flag makes repeat calls no-ops. On the finalizer path (disposing false),
        /// the handle is left to its own SafeHandle finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _socketHandle?.Dispose();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        // WinSock initialization
        private static void InitializeWinsock()
        {
            // Unlocked fast path; the flag is checked again inside the lock before initialization.
            if (_wsaInitialized)
                return;

            bool lockTaken = false;
            try
            {
                // The lockTaken overload ensures Monitor.Exit runs only if the lock was actually
                // acquired.
                Monitor.Enter(_wsaLock, ref lockTaken);
                if (!_wsaInitialized)
                {
                    NetNativeMethods.WSADATA wsaData;
                    // Request Winsock version 2.2 (matches WSA_VERSION=514)
                    if (NetNativeMethods.WSAStartup(NetNativeMethods.WSA_VERSION, out wsaData) != 0)
                        throw new SocketException(Marshal.GetLastWin32Error());
                    _wsaInitialized = true;

                    // Registered once, together with the single successful WSAStartup, so cleanup
                    // runs once at process exit.
                    AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
                    {
                        if (_wsaInitialized)
                        {
                            NetNativeMethods.WSACleanup();
                            _wsaInitialized = false;
                        }
                    };
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_wsaLock);
            }
        }

        // Helper for sockaddr_un
        private static byte[] ConvertToSockAddrUn(string path)
        {
            // Windows AF_UNIX: sun_family=ushort (2 bytes) + sun_path[108] = 110 bytes total
            byte[] pathBytes = Encoding.UTF8.GetBytes(path);
            // sun_path starts zero-filled and the UTF-8 path is copied in, truncated at ADDR_SZ
            // bytes. Unused tail bytes stay zero; for example, an 11-byte path leaves 97 zero
            // bytes.
            var sa = new NetNativeMethods.SOCKADDR_UN
            {
                sun_family = NetNativeMethods.AF_UNIX,
                sun_path = new byte[NetNativeMethods.ADDR_SZ]
            };
            Array.Copy(pathBytes, sa.sun_path, Math.Min(pathBytes.Length, sa.sun_path.Length));

            // Marshalling the structure into unmanaged memory and copying it back yields the exact
            // byte layout that connect receives.
            int size = Marshal.SizeOf(sa);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(sa, ptr, false);
                byte[] result = new byte[size];
                Marshal.Copy(ptr, result, 0, size);
                return result;
            }
            finally
            {
                // The unmanaged buffer is freed even if marshalling or copying throws.
                Marshal.FreeHGlobal(ptr);
            }
        }

        // A non-blocking one-byte peek returns 0 only after the peer has shut down its side.
        private bool PeerClosed()
        {
            IntPtr s = _socketHandle.DangerousGetHandle();
            int mode = 1;
            // Switches to non-blocking so that the peek cannot hang on an empty queue. If the
            // switch fails, the method reports the peer as open and ReadAsync keeps polling.
            if (NetNativeMethods.ioctlsocket(s, NetNativeMethods.FIONBIO, ref mode) == NetNativeMethods.SOCKET_ERROR)
                return false;
            try
            {
                byte[] probe = new byte[1];
                // recv returns 0 only on orderly shutdown. An open, empty socket gives
                // SOCKET_ERROR, and data that arrived since FIONREAD gives a positive count; both
                // yield false.
                return NetNativeMethods.recv(s, probe, 1, NetNativeMethods.MSG_PEEK) == 0;
            }
            finally
            {
                // Restores blocking mode for later sends and receives, whatever the peek returned.
                mode = 0;
                NetNativeMethods.ioctlsocket(s, NetNativeMethods.FIONBIO, ref mode);
            }
        }

        private static void ValidateBuffer(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException(nameof(buffer));
            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), "Offset cannot be negative");
            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), "Count cannot be negative");
            // Example: a 10-byte buffer with offset 6 and count 5 gives 11 > 10, so this throws.
            if (offset + count > buffer.Length)
                throw new ArgumentException("Offset and count exceed buffer boundaries");
        }

        // Safe handle for socket
        private sealed class SafeSocketHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            /// <summary>
            /// ownsHandle decides whether ReleaseHandle runs; handles of 0 and -1 count as invalid.
            /// </summary>
            public SafeSocketHandle(IntPtr handle, bool ownsHandle) : base(ownsHandle)
            {
                SetHandle(handle);
            }
            /// <summary>
            /// Returns true only when closesocket succeeds; false reports a failed release to the
            /// runtime.
            /// </summary>
            protected override bool ReleaseHandle()
            {
                var socket = this.handle;
                return NetNativeMethods.closesocket(socket) == 0;
            }
        }
    }

    /// <summary>
    /// Imports go straight to ws2_32.dll. SetLastError = true lets callers read the failure code
    /// with Marshal.GetLastWin32Error.
    /// </summary>
    internal static class NetNativeMethods
    {
        /// <summary>
        /// Used for both the path-length check and the sun_path buffer size; it must match the
        /// SizeConst on SOCKADDR_UN.sun_path.
        /// </summary>
        internal const int ADDR_SZ = 108;
        internal const int AF_UNIX = 1;
        internal const int SOCK_STREAM = 1;
        internal const int INVALID_SOCKET = -1;
        internal const int SOCKET_ERROR = -1;
        internal const int SD_BOTH = 0x02;
        internal const ushort WSA_VERSION = 514;
        internal const uint FIONBIO = 0x8004667E;  // Non-blocking socket control
        internal const int WSA_FLAG_OVERLAPPED = 0x00000001;
        internal const uint FIONREAD = 0x4004667F;
        internal const int MSG_DONTWAIT = 0x40;
        internal const int MSG_PEEK = 0x2;
        internal const int WSAEWOULDBLOCK = 10035;

        internal struct WSABuffer
        {
            public int Length;
            public IntPtr Pointer;
        }

        /// <summary>
        /// Filled by WSAStartup; sequential layout with fixed-size inline strings, so field order
        /// and sizes must stay as declared.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WSADATA
        {
            public short wVersion;
            public short wHighVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
            public string szDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
            public string szSystemStatus;
            public ushort iMaxSockets;
            public ushort iMaxUdpDg;
            public IntPtr lpVendorInfo;
        }
        /// <summary>
        /// Marshals as the family field followed by a fixed inline byte array; ConvertToSockAddrUn
        /// turns it into the bytes passed to connect.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SOCKADDR_UN
        {
            public ushort sun_family;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 108)]
            public byte[] sun_path;
        }

        // WSAEventSelect: associates an event with a socket for event-driven I/O.
        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int WSAEventSelect(IntPtr s, SafeWaitHandle hEventObject, int lNetworkEvents);

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int WSAStartup(ushort wVersionRequested, out WSADATA lpWSAData);

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int WSACleanup();

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern IntPtr WSASocketW(int af, int type, int protocol,
                                                       IntPtr lpProtocolInfo, uint g, uint dwFlags);

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern IntPtr socket(int af, int type, int protocol);

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int connect(IntPtr s, byte[] name, int namelen);

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int closesocket(IntPtr s);

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int send(IntPtr s, byte[] buf, int len, int flags);

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int recv(IntPtr s, byte[] buf, int len, int flags);

        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int shutdown(IntPtr s, int how);


        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern int ioctlsocket(IntPtr s, long cmd, ref int argp);
    }
}
