using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Utilizr.Win32.Kernel32;
using Utilizr.Win32.Kernel32.Flags;

namespace Utilizr.Win.FileSystem
{
    public static class JunctionPoint
    {
        private const uint FILE_READ_EA = 0x0008;
        private const uint OPEN_EXISTING = 3;
        private const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        private const uint FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000;
        private const uint FSCTL_GET_REPARSE_POINT = 0x000900A8;
        private const uint IO_REPARSE_TAG_MOUNT_POINT = 0xA0000003;
        private const int MAX_REPARSE_BUFFER = 16 * 1024;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle hDevice, uint dwIoControlCode, IntPtr inBuffer, int nInBufferSize, IntPtr outBuffer, int nOutBufferSize, out int pBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// Whether the folder is a junction (a mount-point reparse point).
        /// </summary>
        public static bool Exists(string path)
        {
            if (!Directory.Exists(path))
                return false;
            // The attribute check avoids opening a handle for ordinary folders.
            if ((File.GetAttributes(path) & FileAttributes.ReparsePoint) == 0)
                return false;

            // OPEN_REPARSE_POINT opens the link itself instead of its target. BACKUP_SEMANTICS is
            // needed to open a folder at all.
            using var handle = Kernel32.CreateFileW(path, FILE_READ_EA, FileShareRightsFlags.FILE_SHARE_READ | FileShareRightsFlags.FILE_SHARE_WRITE | FileShareRightsFlags.FILE_SHARE_DELETE, IntPtr.Zero, OPEN_EXISTING,
                FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OPEN_REPARSE_POINT, IntPtr.Zero);
            if (handle.IsInvalid)
                return false;

            // 16 KB is the largest reparse data a file system returns.
            var buffer = Marshal.AllocHGlobal(MAX_REPARSE_BUFFER);
            try
            {
                // Symbolic links and other reparse points also pass the attribute check; only the
                // mount-point tag counts as a junction.
                if (!DeviceIoControl(handle, FSCTL_GET_REPARSE_POINT, IntPtr.Zero, 0, buffer, MAX_REPARSE_BUFFER, out _, IntPtr.Zero))
                    return false;
                // REPARSE_DATA_BUFFER starts with the reparse tag.
                return (uint)Marshal.ReadInt32(buffer) == IO_REPARSE_TAG_MOUNT_POINT;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
