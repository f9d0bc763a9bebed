using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Utilizr.Logging;

namespace Utilizr.Win.Info
{
    public static class ProcessHelper
    {
        private const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
        private const uint TOKEN_QUERY = 0x0008;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Kills every process of that name (without ".exe") and waits up to timeoutMs for each to exit.
        /// </summary>
        public static void StopAllProcessesByName(string logCat, string processName, int? timeoutMs = null)
        {
            foreach (var process in Process.GetProcessesByName(processName))
            {
                using (process)
                {
                    try
                    {
                        Log.Info(logCat, "Stopping {0} ({1})", processName, process.Id);
                        process.Kill();
                        if (timeoutMs.HasValue)
                            process.WaitForExit(timeoutMs.Value);
                        else
                            process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(logCat, ex, "Failed to stop {0} ({1})", processName, process.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the process runs under the account with that SID. False when its token cannot be read.
        /// </summary>
        public static bool ProcessOwnedByUser(int processId, string userSid)
        {
            var hProcess = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, processId);
            if (hProcess == IntPtr.Zero)
                return false;

            try
            {
                if (!OpenProcessToken(hProcess, TOKEN_QUERY, out var hToken))
                    return false;

                try
                {
                    using var identity = new WindowsIdentity(hToken);
                    return string.Equals(identity.User?.Value, userSid, StringComparison.OrdinalIgnoreCase);
                }
                finally
                {
                    CloseHandle(hToken);
                }
            }
            finally
            {
                CloseHandle(hProcess);
            }
        }
    }
}
