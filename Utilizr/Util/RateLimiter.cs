using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Utilizr.Util
{
    /// <summary>
    /// Runs actions at most once per interval; actions offered sooner, or while one runs, are dropped.
    /// </summary>
    public class RateLimiter
    {
        private readonly object _lock = new object();
        private readonly long _intervalMs;
        private readonly Stopwatch _sinceLast = new Stopwatch();
        private bool _running;

        public RateLimiter(int intervalMs)
        {
            _intervalMs = intervalMs;
        }

        private bool TryEnter()
        {
            lock (_lock)
            {
                // The interval counts from the start of the last run, not its end. Before the
                // first run the stopwatch is stopped, so the first offer always runs.
                if (_running || (_sinceLast.IsRunning && _sinceLast.ElapsedMilliseconds < _intervalMs))
                    return false;
                // Both are set under the lock, so of two concurrent offers only one enters.
                _running = true;
                _sinceLast.Restart();
                return true;
            }
        }

        private void Exit()
        {
            lock (_lock)
            {
                _running = false;
            }
        }

        /// <returns>Whether the action ran.</returns>
        public bool ExecuteActionDrop(Action action)
        {
            if (!TryEnter())
                return false;
            try
            {
                action();
                return true;
            }
            finally
            {
                // Runs even when the action throws; the exception still reaches the caller.
                Exit();
            }
        }

        /// <returns>Whether the action ran.</returns>
        public async Task<bool> ExecuteActionDropAsync(Func<Task> action)
        {
            if (!TryEnter())
                return false;
            try
            {
                await action().ConfigureAwait(false);
                return true;
            }
            finally
            {
                Exit();
            }
        }
    }
}
