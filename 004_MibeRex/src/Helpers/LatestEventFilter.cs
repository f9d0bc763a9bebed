/*
 * Coalesces a stream of values: Add only overwrites one pending slot under a lock, and a worker
 * started in the constructor wakes every period, takes the pending value if there is one and
 * invokes the callback with it. Values replaced before the next wake are dropped, so the callback
 * sees at most one value per period, the most recent one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MibeRex.Helpers;

internal sealed class LatestEventFilter<T> : IDisposable
{
    private readonly TimeSpan _period;
    private readonly Action<T> _callback;
    private readonly object _sync = new();
    private readonly CancellationTokenSource _cts = new();
    private readonly Task _worker;
    /// <summary>
    /// Meaningful only while _hasPending is true; the flag, not the value, marks whether there is
    /// something to deliver.
    /// </summary>
    private T _latestItem = default!;
    private bool _hasPending;

    public LatestEventFilter(TimeSpan period, Action<T> callback)
    {
        if (period <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(period));
        }

        _period = period;
        _callback = callback ?? throw new ArgumentNullException(nameof(callback));

        _worker = Task.Run(() => WorkerLoopAsync(_cts.Token));
    }

    public void Add(T value)
    {
        lock (_sync)
        {
            _latestItem = value;
            _hasPending = true;
        }
    }

    public void Dispose()
    {
        // A value added after the last wake is not delivered on dispose.
        _cts.Cancel();
        try
        {
            _worker.Wait();
        }
        catch
        {
            // Ignore shutdown race conditions.
        }

        _cts.Dispose();
    }

    private async Task WorkerLoopAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                await Task.Delay(_period, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            T item = default!;
            bool hasPending = false;

            lock (_sync)
            {
                if (_hasPending)
                {
                    item = _latestItem;
                    _hasPending = false;
                    hasPending = true;
                }
            }

            if (hasPending)
            {
                // Runs on the worker thread outside the lock, so a slow callback delays the next
                // wake but never blocks Add.
                _callback(item);
            }
        }
    }
}
