using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Utilizr.Logging;

namespace Utilizr.Win.Info
{
    public static class ProcessHelper
    {
        private const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
        private const uint TOKEN_QUERY = 0x0008;

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool CreateEnvironmentBlock(out IntPtr lpEnvironment, IntPtr hToken, bool bInherit);

        [DllImport("advapi32.dll", EntryPoint = "CreateProcessAsUserW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateProcessAsUser(IntPtr hToken, string lpApplicationName, string lpCommandLine, IntPtr lpProcessAttributes,
            IntPtr lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory,
            ref Win32.Kernel32.Structs.STARTUPINFO lpStartupInfo, out Win32.Kernel32.Structs.PROCESS_INFORMATION lpProcessInformation);

        private const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;
        private const uint INFINITE = 0xFFFFFFFF;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint WaitForSingleObject(IntPtr handle, uint milliseconds);

        private static IEnumerable<WMIProcessInfo> QueryProcesses(string where)
        {
            using var searcher = new ManagementObjectSearcher("SELECT ProcessId, ExecutablePath FROM Win32_Process" + where);
            using var results = searcher.Get();
            var list = new List<WMIProcessInfo>();
            foreach (ManagementObject mo in results)
            {
                using (mo)
                {
                    var info = new WMIProcessInfo
                    {
                        ProcessId = (uint)mo["ProcessId"],
                        ExecutablePath = mo["ExecutablePath"] as string,
                    };
                    try
                    {
                        info.Process = Process.GetProcessById((int)info.ProcessId);
                    }
                    catch (ArgumentException)
                    {
                        continue;   // exited meanwhile
                    }
                    list.Add(info);
                }
            }
            return list;
        }

        private static string WqlString(string value) => value.Replace("\\", "\\\\").Replace("'", "\\'");

        /// <summary>
        /// The first running process with that name (with or without ".exe"); null when there is none.
        /// </summary>
        public static WMIProcessInfo GetRunningProcess(string processName)
        {
            var name = processName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? processName : processName + ".exe";
            return QueryProcesses($" WHERE Name = '{WqlString(name)}'").FirstOrDefault();
        }

        /// <summary>
        /// The running processes started from that program file.
        /// </summary>
        public static IEnumerable<WMIProcessInfo> GetRunningProcessesForFile(string filePath)
        {
            var full = Path.GetFullPath(filePath);
            return QueryProcesses($" WHERE Name = '{WqlString(Path.GetFileName(full))}'")
                .Where(p => string.Equals(p.ExecutablePath, full, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        /// <summary>
        /// The environment block of the user the token belongs to (CreateEnvironmentBlock); IntPtr.Zero on failure.
        /// </summary>
        public static IntPtr GetEnvironmentBlock(IntPtr token)
        {
            return CreateEnvironmentBlock(out var env, token, false) ? env : IntPtr.Zero;
        }

        /// <summary>
        /// Starts the command line on the interactive desktop: as the token's user, or, with
        /// asServiceIdentity, as this process's own account. pidSetCallback gets the new process id.
        /// </summary>
        public static bool LaunchProcessAsUser(string cmd, IntPtr token, IntPtr envBlock, bool asServiceIdentity, bool waitForExit, Action<int> pidSetCallback = null)
        {
            var si = new Win32.Kernel32.Structs.STARTUPINFO { lpDesktop = @"winsta0\default" };
            si.cb = (uint)Marshal.SizeOf(si);
            Win32.Kernel32.Structs.PROCESS_INFORMATION pi;
            bool started;

            if (asServiceIdentity)
            {
                pi = default;
                started = Win32.Kernel32.Kernel32.CreateProcess(null, cmd, IntPtr.Zero, IntPtr.Zero, false, CREATE_UNICODE_ENVIRONMENT, envBlock, null, ref si, ref pi);
            }
            else
            {
                started = CreateProcessAsUser(token, null, cmd, IntPtr.Zero, IntPtr.Zero, false, CREATE_UNICODE_ENVIRONMENT, envBlock, null, ref si, out pi);
            }

            if (!started)
            {
                Log.Info(nameof(ProcessHelper), "Failed to start '{0}': error {1}", cmd, Marshal.GetLastWin32Error());
                return false;
            }

            try
            {
                pidSetCallback?.Invoke((int)pi.dwProcessId);
                if (waitForExit)
                    WaitForSingleObject(pi.hProcess, INFINITE);
                return true;
            }
            finally
            {
                Win32.Kernel32.Kernel32.CloseHandle(pi.hThread);
                Win32.Kernel32.Kernel32.CloseHandle(pi.hProcess);
            }
        }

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
            var hProcess = Win32.Kernel32.Kernel32.OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, processId);
            if (hProcess == IntPtr.Zero)
                return false;

            try
            {
                var hToken = IntPtr.Zero;
                if (Win32.Advapi32.Advapi32.OpenProcessToken(hProcess, TOKEN_QUERY, ref hToken) == 0)
                    return false;

                try
                {
                    using var identity = new WindowsIdentity(hToken);
                    return string.Equals(identity.User?.Value, userSid, StringComparison.OrdinalIgnoreCase);
                }
                finally
                {
                    Win32.Kernel32.Kernel32.CloseHandle(hToken);
                }
            }
            finally
            {
                Win32.Kernel32.Kernel32.CloseHandle(hProcess);
            }
        }
    }

    /// <summary>
    /// A running process as WMI reports it.
    /// </summary>
    public class WMIProcessInfo
    {
        public uint ProcessId { get; set; }
        public string ExecutablePath { get; set; }
        public Process Process { get; set; }
    }

    /// <summary>
    /// The interactive user of the machine.
    /// </summary>
    public static class User
    {
        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQueryUserToken(uint sessionId, out IntPtr token);

        /// <summary>SID of the account this process runs as.</summary>
        public static string GetCurrentUserSIDString()
        {
            using var identity = WindowsIdentity.GetCurrent();
            return identity.User?.Value;
        }

        /// <summary>Name of the account this process runs as (without domain).</summary>
        public static string GetCurrentUsername() => Environment.UserName;

        /// <summary>
        /// SID of the user logged on at the console session; null when nobody is.
        /// </summary>
        public static SecurityIdentifier GetLogonUserSID()
        {
            var session = Win32.Kernel32.Kernel32.WTSGetActiveConsoleSessionId();
            if (session == 0xFFFFFFFF || !WTSQueryUserToken(session, out var token))
                return null;
            try
            {
                using var identity = new WindowsIdentity(token);
                return identity.User;
            }
            finally
            {
                Win32.Kernel32.Kernel32.CloseHandle(token);
            }
        }
    }
}
