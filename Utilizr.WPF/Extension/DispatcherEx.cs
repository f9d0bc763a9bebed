using System;
using System.Windows.Threading;

namespace Utilizr.WPF.Extension
{
    public static class DispatcherEx
    {
        /// <summary>
        /// Runs the action now when on the dispatcher's thread, otherwise waits for the dispatcher
        /// to run it. A missing or shut down dispatcher runs nothing.
        /// </summary>
        public static void SafeInvoke(this Dispatcher dispatcher, Action action)
        {
            SafeInvoke(dispatcher, action, DispatcherPriority.Send);
        }

        /// <summary>
        /// As SafeInvoke(action), queued at the given priority when called from another thread.
        /// </summary>
        public static void SafeInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority)
        {
            if (dispatcher == null || action == null || dispatcher.HasShutdownStarted)
                return;

            if (dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action, priority);
        }

        /// <summary>
        /// Queues the action on the dispatcher without waiting for it, even from the dispatcher's
        /// own thread. A missing or shut down dispatcher runs nothing.
        /// </summary>
        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (dispatcher == null || action == null || dispatcher.HasShutdownStarted)
                return;

            dispatcher.BeginInvoke(action, priority);
        }
    }
}
