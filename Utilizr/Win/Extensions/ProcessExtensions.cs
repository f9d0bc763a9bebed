using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Utilizr.Win32.Kernel32;

namespace Utilizr.Win.Extensions
{
    public static class ProcessExtensions
    {
        private const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
        private const uint PROCESS_SUSPEND_RESUME = 0x0800;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool QueryFullProcessImageNameW(IntPtr process, int flags, StringBuilder exeName, ref int size);

        [DllImport("ntdll.dll")]
        private static extern int NtResumeProcess(IntPtr process);

        /// <summary>
        /// Full path of the process's program (works across sessions and bitness); null when it cannot be read.
        /// </summary>
        public static string SafeGetProcessFilename(this Process process)
        {
            var handle = Kernel32.OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, process.Id);
            if (handle == IntPtr.Zero)
                return null;
            try
            {
                var sb = new StringBuilder(32768);
                int size = sb.Capacity;
                return QueryFullProcessImageNameW(handle, 0, sb, ref size) ? sb.ToString(0, size) : null;
            }
            finally
            {
                Kernel32.CloseHandle(handle);
            }
        }

        /// <summary>
        /// Waits for the process to exit; returns its exit code, or -1 when that cannot be read.
        /// </summary>
        public static int SafeWaitForExit(this Process process)
        {
            try
            {
                process.WaitForExit();
                return process.ExitCode;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Resumes every thread of a suspended process.
        /// </summary>
        public static bool ResumeProcess(this Process process)
        {
            var handle = Kernel32.OpenProcess(PROCESS_SUSPEND_RESUME, false, process.Id);
            if (handle == IntPtr.Zero)
                return false;
            try
            {
                return NtResumeProcess(handle) >= 0;
            }
            finally
            {
                Kernel32.CloseHandle(handle);
            }
        }
    }
}
