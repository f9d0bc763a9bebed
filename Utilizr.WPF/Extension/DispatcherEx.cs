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
            if (dispatcher == null || action == null || dispatcher.HasShutdownStarted)
                return;

            if (dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
