using System;
using System.Diagnostics;
using Utilizr.Win.Extensions;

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
                return process.SafeWaitForExit();
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
