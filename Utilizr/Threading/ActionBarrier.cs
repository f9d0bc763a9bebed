using System;
using System.Threading.Tasks;
using Utilizr.Logging;

namespace Utilizr.Threading
{
    /// <summary>
    /// Thrown by <see cref="ActionBarrier.RunAsync"/> while another run of the barrier is in progress.
    /// </summary>
    public class ActionBarrierAlreadyRunningException : InvalidOperationException
    {
        public ActionBarrierAlreadyRunningException(string barrierName)
            : base($"Action barrier '{barrierName}' is already running")
        {
        }
    }

    /// <summary>
    /// Lets one run of an action happen at a time.
    /// </summary>
    public class ActionBarrier
    {
        private readonly object _lock = new object();
        private Task _running;

        public string Name { get; }

        public ActionBarrier(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Runs the action; throws ActionBarrierAlreadyRunningException when a run is in progress.
        /// </summary>
        public Task RunAsync(Func<Task> action)
        {
            lock (_lock)
            {
                if (_running != null && !_running.IsCompleted)
                    throw new ActionBarrierAlreadyRunningException(Name);
                _running = Task.Run(action);
                return _running;
            }
        }

        /// <summary>
        /// Runs the action, or, when a run is in progress, waits for that run instead
        /// (its exception reaches every waiter).
        /// </summary>
        public Task TryRunAsync(Func<Task> action)
        {
            lock (_lock)
            {
                if (_running == null || _running.IsCompleted)
                    _running = Task.Run(action);
                return _running;
            }
        }

        /// <summary>
        /// Waits for a run in progress, if any. Never throws.
        /// </summary>
        public async Task TryWaitRunningTask()
        {
            Task running;
            lock (_lock)
            {
                running = _running;
            }
            if (running == null)
                return;

            try
            {
                await running.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Exception(LoggingLevel.Debug, Name, ex, "Awaited run of barrier failed");
            }
        }
    }
}
