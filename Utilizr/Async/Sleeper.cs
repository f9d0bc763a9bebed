using System.Threading;

namespace Utilizr.Async
{
    public static class Sleeper
    {
        /// <summary>
        /// Blocks the calling thread for the given milliseconds (nothing for zero or less).
        /// </summary>
        public static void Sleep(int milliseconds)
        {
            if (milliseconds > 0)
                Thread.Sleep(milliseconds);
        }
    }
}
