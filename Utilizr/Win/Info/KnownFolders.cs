using System;
using System.Runtime.InteropServices;

namespace Utilizr.Win.Info
{
    /// <summary>
    /// Shell known folders (KNOWNFOLDERID).
    /// </summary>
    public enum KnownFolder
    {
        Personal,
        Downloads,
    }

    public static class KnownFolders
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);

        private static Guid GetId(KnownFolder folder)
        {
            switch (folder)
            {
                case KnownFolder.Downloads: return new Guid("374DE290-123F-4565-9164-39C4925E467B");
                default: return new Guid("FDD39AD0-238F-46AF-ADB4-6C85480369C7");   // Documents
            }
        }

        /// <summary>
        /// The current user's Downloads folder; the user profile's "Downloads" when the shell cannot say.
        /// </summary>
        public static string SafeGetDownloadsFolder()
        {
            try
            {
                return GetPath(KnownFolder.Downloads, IntPtr.Zero);
            }
            catch (Exception)
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            }
        }

        /// <summary>
        /// The folder's path for the user of the token (IntPtr.Zero: this process's user).
        /// </summary>
        public static string GetPath(KnownFolder folder, IntPtr userToken)
        {
            int hr = SHGetKnownFolderPath(GetId(folder), 0, userToken, out var ptr);
            try
            {
                if (hr != 0)
                    Marshal.ThrowExceptionForHR(hr);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }
        }

        /// <summary>
        /// The native Program Files folder (the 64-bit one on 64-bit Windows, even from a 32-bit process).
        /// </summary>
        public static string GetProgramFiles()
        {
            var native = Environment.GetEnvironmentVariable("ProgramW6432");
            return !string.IsNullOrEmpty(native) ? native : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }

        /// <summary>
        /// The 32-bit Program Files folder (Program Files (x86) on 64-bit Windows).
        /// </summary>
        public static string GetProgramFilesx86()
        {
            var x86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            return !string.IsNullOrEmpty(x86) ? x86 : GetProgramFiles();
        }
    }
}
