using System;
using System.Diagnostics;

namespace Utilizr.Win
{
    public static class ProcessEx
    {
        /// <summary>
        /// Waits for the process to exit and returns its exit code; -1 when it cannot be found or read.
        /// </summary>
        public static int SafeWaitForExit(uint processId)
        {
            try
            {
                using var process = Process.GetProcessById((int)processId);
                process.WaitForExit();
                return process.ExitCode;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
