using System;
using System.Threading;
using System.Threading.Tasks;
using Utilizr.Logging;

namespace Utilizr.Util
{
    /// <summary>
    /// Runs an action every interval on the thread pool, never two runs at once.
    /// Exceptions of a run are logged; the next run goes ahead.
    /// </summary>
    public class RepeatingTask
    {
        private readonly Func<Task> _taskAction;
        private readonly SemaphoreSlim _runLock = new SemaphoreSlim(1, 1);
        private readonly object _lock = new object();
        private CancellationTokenSource _loopCts;
        private TimeSpan _interval;

        private bool IsPaused { get; set; }

        /// <param name="runImmediately">Run once at once instead of after the first interval.</param>
        /// <param name="paused">Create without starting; Resume starts it.</param>
        public RepeatingTask(Func<Task> taskAction, TimeSpan interval, bool runImmediately = false, bool paused = false)
        {
            _taskAction = taskAction ?? throw new ArgumentNullException(nameof(taskAction));
            _interval = interval;
            IsPaused = true;
            if (!paused)
                Start(runImmediately);
        }

        private void Start(bool runImmediately)
        {
            lock (_lock)
            {
                if (!IsPaused)
                    return;
                IsPaused = false;
                _loopCts = new CancellationTokenSource();
                var token = _loopCts.Token;
                _ = Task.Run(() => Loop(runImmediately, token));
            }
        }

        private async Task Loop(bool runFirst, CancellationToken token)
        {
            var first = runFirst;
            while (!token.IsCancellationRequested)
            {
                if (!first)
                {
                    try
                    {
                        await Task.Delay(_interval, token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                }
                first = false;
                await RunOnce(swallow: true).ConfigureAwait(false);
            }
        }

        private async Task RunOnce(bool swallow)
        {
            await _runLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await _taskAction().ConfigureAwait(false);
            }
            catch (Exception ex) when (swallow)
            {
                Log.Exception(nameof(RepeatingTask), ex);
            }
            finally
            {
                _runLock.Release();
            }
        }

        /// <summary>
        /// Runs the action now (after a run in progress ends) and waits for it; its exception reaches the caller.
        /// </summary>
        public Task RunNow() => RunOnce(swallow: false);

        public void Pause()
        {
            lock (_lock)
            {
                if (IsPaused)
                    return;
                IsPaused = true;
                _loopCts?.Cancel();
            }
        }

        public void Resume() => Start(false);

        /// <summary>
        /// Uses the new interval, counted from now.
        /// </summary>
        public void ResetInterval(TimeSpan interval)
        {
            lock (_lock)
            {
                _interval = interval;
                if (IsPaused)
                    return;
            }
            Pause();
            Start(false);
        }
    }
}
