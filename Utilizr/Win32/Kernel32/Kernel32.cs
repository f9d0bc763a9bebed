using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Utilizr.Win32.Kernel32.Flags;
using Utilizr.Win32.Kernel32.Structs;

namespace Utilizr.Win32.Kernel32
{
    /// <summary>
    /// kernel32.dll imports.
    /// </summary>
    public static class Kernel32
    {
        private const string DLL = "kernel32.dll";

        public delegate bool HandlerRoutine(uint dwCtrlType);

        [DllImport(DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int DeleteFileW(string lpFileName);

        [DllImport(DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindFirstFileW(string lpFileName, out WIN32_FIND_DATAW lpFindFileData);

        [DllImport(DLL, SetLastError = true)]
        public static extern bool FindClose(IntPtr hFindFile);

        [DllImport(DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern SafeFileHandle CreateFileW(
            string lpFileName,
            uint dwDesiredAccess,
            FileShareRightsFlags dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        [DllImport(DLL, SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport(DLL, SetLastError = true)]
        public static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport(DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateJobObject(IntPtr lpJobAttributes, string lpName);

        [DllImport(DLL, SetLastError = true)]
        public static extern bool SetInformationJobObject(IntPtr hJob, int jobObjectInfoClass, ref JOBOBJECT_EXTENDED_LIMIT_INFORMATION lpJobObjectInfo, uint cbJobObjectInfoLength);

        [DllImport(DLL, SetLastError = true)]
        public static extern bool AssignProcessToJobObject(IntPtr hJob, IntPtr hProcess);

        [DllImport(DLL)]
        public static extern nint GetConsoleWindow();

        [DllImport(DLL, SetLastError = true)]
        public static extern bool AllocConsole();

        [DllImport(DLL, EntryPoint = "FreeConsole", SetLastError = true)]
        private static extern bool FreeConsoleNative();

        /// <summary>
        /// Detaches the process from its console (the window handle is not needed by the API).
        /// </summary>
        public static bool FreeConsole(nint consoleWindow) => FreeConsoleNative();

        [DllImport(DLL, SetLastError = true)]
        public static extern bool SetConsoleCtrlHandler(HandlerRoutine handler, bool add);

        [DllImport(DLL, SetLastError = true)]
        public static extern bool GenerateConsoleCtrlEvent(CtrlEvent dwCtrlEvent, uint dwProcessGroupId);

        [DllImport(DLL, EntryPoint = "CreateProcessW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CreateProcess(
            string lpApplicationName,
            string lpCommandLine,
            IntPtr lpProcessAttributes,
            IntPtr lpThreadAttributes,
            bool bInheritHandles,
            uint dwCreationFlags,
            IntPtr lpEnvironment,
            string lpCurrentDirectory,
            ref STARTUPINFO lpStartupInfo,
            ref PROCESS_INFORMATION lpProcessInformation);

        [DllImport(DLL)]
        public static extern uint WTSGetActiveConsoleSessionId();
    }
}
