using System;
using System.Threading;

namespace Utilizr.Win.Extensions
{
    public static class WaitHandleExtensions
    {
        /// <summary>
        /// WaitOne that gives false instead of throwing when the handle was disposed or abandoned.
        /// </summary>
        public static bool SafeWaitOne(this WaitHandle handle, int millisecondsTimeout = -1) => SafeWaitOne(handle, millisecondsTimeout, false);

        /// <summary>
        /// A null handle gives false, and a timeout of -1 waits forever. false also means a
        /// timeout, so it does not tell a failure apart.
        /// </summary>
        public static bool SafeWaitOne(this WaitHandle handle, int millisecondsTimeout, bool exitContext)
        {
            if (handle == null)
                return false;
            try
            {
                return handle.WaitOne(millisecondsTimeout, exitContext);
            }
            catch (AbandonedMutexException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }
    }
}
