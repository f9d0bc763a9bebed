using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32.SafeHandles;
using Utilizr.Win32.Kernel32.Flags;
using Utilizr.Win32.Kernel32.Structs;
using Kernel32Api = Utilizr.Win32.Kernel32.Kernel32;

namespace Utilizr.Win.FileSystem
{
    /// <summary>
    /// Path helpers that work on long (\\?\) paths.
    /// </summary>
    public static class PathHelper
    {
        public const string LongPathPrefix = @"\\?\";
        public const string LongUncPathPrefix = @"\\?\UNC\";
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        private const uint GENERIC_WRITE = 0x40000000;
        private const uint CREATE_ALWAYS = 2;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        /// <summary>
        /// The full path in its long form: \\?\C:\dir\file, or \\?\UNC\server\share\file for a network path.
        /// A path already in long form is returned as it is.
        /// </summary>
        public static string UncFullPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith(LongPathPrefix, StringComparison.Ordinal))
                return path;

            if (path.StartsWith(@"\\", StringComparison.Ordinal))
                return LongUncPathPrefix + path.Substring(2);

            return LongPathPrefix + Path.GetFullPath(path);
        }

        /// <summary>
        /// Whether the path is a network (UNC) path: \\server\share or \\?\UNC\server\share.
        /// </summary>
        public static bool IsUncPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            if (path.StartsWith(LongUncPathPrefix, StringComparison.OrdinalIgnoreCase))
                return true;
            return path.StartsWith(@"\\", StringComparison.Ordinal) && !path.StartsWith(LongPathPrefix, StringComparison.Ordinal) && !path.StartsWith(@"\\.\", StringComparison.Ordinal);
        }

        public static string GetDirectoryName(string path) => string.IsNullOrEmpty(path) ? null : Path.GetDirectoryName(path);

        public static string GetFileName(string path) => string.IsNullOrEmpty(path) ? path : Path.GetFileName(path);

        [System.Runtime.InteropServices.DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr ILCreateFromPathW(string path);

        [System.Runtime.InteropServices.DllImport("shell32.dll")]
        private static extern void ILFree(IntPtr pidl);

        [System.Runtime.InteropServices.DllImport("shell32.dll")]
        private static extern int SHOpenFolderAndSelectItems(IntPtr pidlFolder, uint cidl, IntPtr[] apidl, uint dwFlags);

        /// <summary>
        /// Opens the folder in Explorer with the given files selected.
        /// </summary>
        public static void ShowItemsInExplorer(string folder, params string[] files)
        {
            var folderPidl = ILCreateFromPathW(folder);
            if (folderPidl == IntPtr.Zero)
                throw new DirectoryNotFoundException(folder);

            var itemPidls = (files ?? Array.Empty<string>()).Select(ILCreateFromPathW).Where(p => p != IntPtr.Zero).ToArray();
            try
            {
                int hr = SHOpenFolderAndSelectItems(folderPidl, (uint)itemPidls.Length, itemPidls, 0);
                if (hr != 0)
                    System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(hr);
            }
            finally
            {
                foreach (var pidl in itemPidls)
                    ILFree(pidl);
                ILFree(folderPidl);
            }
        }

        public static string GetPathRoot(this string path) => string.IsNullOrEmpty(path) ? null : Path.GetPathRoot(path);

        public static bool FileExists(string path) => !string.IsNullOrEmpty(path) && File.Exists(UncFullPath(path));

        public static bool DirectoryExists(string path) => !string.IsNullOrEmpty(path) && Directory.Exists(UncFullPath(path));

        public static void CreateDirectory(string path) => Directory.CreateDirectory(UncFullPath(path));

        /// <summary>
        /// The path itself when nothing exists there, else "name (1).ext", "name (2).ext", ... the first free one.
        /// </summary>
        public static string DistinctlyNumberedFileName(string path)
        {
            if (!FileExists(path) && !DirectoryExists(path))
                return path;

            var dir = Path.GetDirectoryName(path) ?? string.Empty;
            var name = Path.GetFileNameWithoutExtension(path);
            var ext = Path.GetExtension(path);
            for (int i = 1; ; i++)
            {
                var candidate = Path.Combine(dir, $"{name} ({i}){ext}");
                if (!FileExists(candidate) && !DirectoryExists(candidate))
                    return candidate;
            }
        }

        /// <summary>
        /// The absolute path placed below baseDirectory: C:\a\b.txt gives baseDirectory\C\a\b.txt.
        /// </summary>
        public static string AbsolutePathToSubdirectory(string baseDirectory, string absolutePath)
        {
            var path = absolutePath;
            if (path.StartsWith(LongUncPathPrefix, StringComparison.OrdinalIgnoreCase))
                path = path.Substring(LongUncPathPrefix.Length);
            else if (path.StartsWith(LongPathPrefix, StringComparison.Ordinal))
                path = path.Substring(LongPathPrefix.Length);

            var relative = path.Replace(":", string.Empty).TrimStart('\\', '/');
            return Path.Combine(baseDirectory, relative);
        }

        /// <summary>
        /// Creates (or truncates) the file for writing through CreateFileW, allowing others the given share rights.
        /// </summary>
        public static SafeFileHandle GetCreateFileForWrite(string path, FileShareRightsFlags shareRights)
        {
            var handle = Kernel32Api.CreateFileW(UncFullPath(path), GENERIC_WRITE, shareRights, IntPtr.Zero, CREATE_ALWAYS, FILE_ATTRIBUTE_NORMAL, IntPtr.Zero);
            if (handle.IsInvalid)
                throw new IOException($"Unable to create '{path}'", System.Runtime.InteropServices.Marshal.GetHRForLastWin32Error());
            return handle;
        }

        /// <summary>
        /// FindFirstFileW on the path; findHandle is INVALID_HANDLE_VALUE (-1) when it failed.
        /// Pass the handle to OpenPathFinished afterwards.
        /// </summary>
        public static WIN32_FIND_DATAW OpenPath(string path, out IntPtr findHandle)
        {
            findHandle = Kernel32Api.FindFirstFileW(UncFullPath(path), out var findData);
            return findData;
        }

        public static void OpenPathFinished(IntPtr findHandle)
        {
            if (findHandle != INVALID_HANDLE_VALUE && findHandle != IntPtr.Zero)
                Kernel32Api.FindClose(findHandle);
        }

        private static readonly EnumerationOptions _topOnly = new EnumerationOptions { IgnoreInaccessible = true, RecurseSubdirectories = false, AttributesToSkip = 0 };
        private static readonly EnumerationOptions _recursive = new EnumerationOptions { IgnoreInaccessible = true, RecurseSubdirectories = true, AttributesToSkip = 0 };

        /// <summary>
        /// Full paths of the folders in dir (and below, when recursive). Unreadable folders are skipped.
        /// </summary>
        public static IList<string> GetChildFolders(string dir, bool recursive)
        {
            if (!Directory.Exists(dir))
                return new List<string>();
            return Directory.EnumerateDirectories(dir, "*", recursive ? _recursive : _topOnly).ToList();
        }

        /// <summary>
        /// Full paths of the files in dir (and below, when recursive). Unreadable folders are skipped.
        /// </summary>
        public static IList<string> GetChildFiles(string dir, bool recursive)
        {
            if (!Directory.Exists(dir))
                return new List<string>();
            return Directory.EnumerateFiles(dir, "*", recursive ? _recursive : _topOnly).ToList();
        }

        /// <summary>
        /// Number and total size of all files below dir.
        /// </summary>
        public static void CalculateChildren(string dir, out long count, out long bytes)
        {
            count = 0;
            bytes = 0;
            if (!Directory.Exists(dir))
                return;

            foreach (var file in new DirectoryInfo(dir).EnumerateFiles("*", _recursive))
            {
                try
                {
                    bytes += file.Length;
                    count++;
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }
    }
}
