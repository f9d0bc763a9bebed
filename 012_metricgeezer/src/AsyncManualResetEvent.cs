using System.Threading.Tasks;

namespace metric_geezer
{
    /// <summary>
    /// Awaitable manual-reset event: waiters complete when set and keep completing until Reset.
    /// </summary>
    public class AsyncManualResetEvent
    {
        private volatile TaskCompletionSource _tcs;

        public AsyncManualResetEvent(bool initialState)
        {
            if (!initialState)
            {
                Reset();
            }
        }

        public Task WaitAsync()
        {
            // A null source means never reset, which counts as set.
            return _tcs?.Task ?? Task.CompletedTask;
        }

        public void Set()
        {
            // Captures the current source so a Reset that races this call does not get completed.
            var tcs = _tcs;
            Task.Run(() => tcs?.TrySetResult());
        }

        public void Reset()
        {
            //need to run continuations async because caller may call Set() on main thread after WaitAsync
            //and we don't want the continuation to execute on the main thread
            _tcs = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }
}
