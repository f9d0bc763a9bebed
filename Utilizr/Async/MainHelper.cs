using System;
using System.Threading;
using Utilizr.Logging;

namespace Utilizr.Async
{
    public static class MainHelper
    {
        /// <summary>
        /// Calls f, trying again (up to 3 tries, 100 ms apart) when it throws; default(T) when every try failed.
        /// </summary>
        public static T GetWithRetry<T>(Func<T> f, int attempts = 3, int delayMs = 100)
        {
            for (int i = 1; i <= attempts; i++)
            {
                try
                {
                    return f();
                }
                catch (Exception ex)
                {
                    Log.Exception(LoggingLevel.Debug, nameof(MainHelper), ex, "Attempt {0} of {1} failed", i, attempts);
                    if (i < attempts)
                        Thread.Sleep(delayMs);
                }
            }
            return default;
        }
    }
}
