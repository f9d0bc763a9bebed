using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Utilizr.Win.FileSystem
{
    /// <summary>
    /// Reads .lnk shortcuts through the shell's IShellLinkW.
    /// </summary>
    public static class ShortcutHelper
    {
        private const int MAX_PATH = 260;
        private const int STGM_READ = 0;
        private const int SLGP_RAWPATH = 0x4;

        /// <summary>
        /// The path the shortcut points at (environment variables expanded); null when it has none.
        /// </summary>
        public static string GetTargetPath(string lnkPath)
        {
            // Load throws for a file that is not a readable shortcut, and the finally below still
            // releases the object.
            var link = (IShellLinkW)new ShellLink();
            try
            {
                ((IPersistFile)link).Load(lnkPath, STGM_READ);
                // Buffer size is in characters and is passed on as cchMaxPath.
                var sb = new StringBuilder(MAX_PATH * 4);
                // The raw path keeps environment variables unexpanded, which is why they are
                // expanded below.
                link.GetPath(sb, sb.Capacity, IntPtr.Zero, SLGP_RAWPATH);
                var target = sb.ToString();
                return string.IsNullOrEmpty(target) ? null : Environment.ExpandEnvironmentVariables(target);
            }
            finally
            {
                Marshal.FinalReleaseComObject(link);
            }
        }

        /// <summary>
        /// CLSID of the shell's shortcut class.
        /// </summary>
        [ComImport]
        [Guid("00021401-0000-0000-C000-000000000046")]
        private class ShellLink
        {
        }

        /// <summary>
        /// Methods are called by vtable slot, so their order must match the native IShellLinkW.
        /// None may be reordered or removed, even the unused ones.
        /// </summary>
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("000214F9-0000-0000-C000-000000000046")]
        private interface IShellLinkW
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags);
            void GetIDList(out IntPtr ppidl);
            void SetIDList(IntPtr pidl);
            void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cchMaxName);
            void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
            void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);
            void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
            void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);
            void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
            void GetHotkey(out short pwHotkey);
            void SetHotkey(short wHotkey);
            void GetShowCmd(out int piShowCmd);
            void SetShowCmd(int iShowCmd);
            void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);
            void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
            void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
            void Resolve(IntPtr hwnd, int fFlags);
            void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
        }
    }
}
