using System.Collections.Concurrent;
using Torroren.Sdk;

namespace MibeRex.Helpers;

/// <summary>
/// Event queue with a fixed capacity that drops new items when full; event types that have a filter
/// skip the capacity check and go through a LatestEventFilter instead.
/// </summary>
internal sealed class BoundedEventQueue<T> : IDisposable
{
    internal event EventHandler? Dropped;
    internal event Action<int>? DepthSampled;

    private readonly ConcurrentQueue<T> _queue = [];
    private readonly SemaphoreSlim _signal = new(0);
    private readonly int _capacity;
    private readonly IReadOnlyDictionary<Event.PayloadOneofCase, LatestEventFilter<Event>>? _filters;

    private int _count;
    private long _droppedCount;

    /// <summary>
    /// Creates a new bounded queue with the specified capacity and optional per-event-type rate limiting.
    /// </summary>
    /// <param name="capacity">Maximum number of events that can be queued. Must be > 0.</param>
    /// <param name="filterConfig">Optional dictionary mapping event types to their rate-limit buckets.
    /// Each bucket creates its own <see cref="LatestEventFilter{T}"/> for the specified event payloads.</param>
    public BoundedEventQueue(int capacity, IReadOnlyDictionary<Event.PayloadOneofCase, TimeSpan>? filterConfig = null)
    {
        if (capacity <= 0)
            throw new ArgumentOutOfRangeException(nameof(capacity));

        _capacity = capacity;
        _filters = CreateFilters(filterConfig);
    }

    /// <summary>
    /// Gets the total number of events dropped due to capacity overflow.
    /// </summary>
    public long DroppedCount => Interlocked.Read(ref _droppedCount);

    /// <summary>
    /// Attempts to enqueue an event. If the queue is at capacity, the event is dropped.
    /// </summary>
    /// <param name="item">The event to enqueue.</param>
    /// <returns><see langword="true"/> if the event was enqueued; <see langword="false"/> if dropped due to capacity overflow.</returns>
    public bool TryEnqueue(T item)
    {
        // Filtered payload types are handed to their filter and count as accepted; the filter
        // later forwards them through EnqueueFilteredEvent.
        if (_filters is not null && item is Event eventMsg && _filters.TryGetValue(eventMsg.PayloadCase, out var filter))
        {
            filter.Add(eventMsg);
            return true;
        }

        return TryEnqueueCore(item);
    }

    private bool TryEnqueueCore(T item)
    {
        if (_capacity == 0)
            throw new InvalidOperationException("Queue is disabled (capacity == 0)");

        int snapshot;

        // Reserve a slot; drop the event when the queue is full
        do
        {
            snapshot = Volatile.Read(ref _count);

            // The count is checked and reserved in one compare-and-swap, so concurrent producers
            // cannot go past the capacity; for example, with capacity 100, the 101st item is
            // dropped.
            if (snapshot >= _capacity)
            {
                Interlocked.Increment(ref _droppedCount);
                Dropped?.Invoke(this, EventArgs.Empty);
                return false;
            }
        }
        while (Interlocked.CompareExchange(ref _count, snapshot + 1, snapshot) != snapshot);

        // The slot is reserved before the item is added, and the signal is released last, so each
        // release matches exactly one queued item.
        DepthSampled?.Invoke(snapshot + 1);
        _queue.Enqueue(item);
        _signal.Release();
        return true;
    }

    /// <summary>
    /// Asynchronously dequeues an event, waiting if the queue is empty.
    /// </summary>
    /// <param name="ct">A <see cref="CancellationToken"/> to cancel the wait.</param>
    /// <returns>The next event in the queue.</returns>
    /// <exception cref="OperationCanceledException">If <paramref name="ct"/> is canceled while waiting.</exception>
    public async Task<T> DequeueAsync(CancellationToken ct)
    {
        // Waiting on the semaphore guarantees that an item has been enqueued before TryDequeue
        // runs.
        await _signal.WaitAsync(ct).ConfigureAwait(false);

        if (_queue.TryDequeue(out var item))
        {
            // Sample depth after removal
            DepthSampled?.Invoke(Volatile.Read(ref _count));

            Interlocked.Decrement(ref _count);
            return item;
        }

        // Should not happen, but keeps semaphore balanced
        Interlocked.Decrement(ref _count);
        throw new InvalidOperationException("Queue signaled but empty.");
    }

    public void Dispose()
    {
        if (_filters is not null)
        {
            foreach (var filter in _filters.Values)
            {
                filter.Dispose();
            }
        }

        _signal.Dispose();
    }

    private IReadOnlyDictionary<Event.PayloadOneofCase, LatestEventFilter<Event>>? CreateFilters(IReadOnlyDictionary<Event.PayloadOneofCase, TimeSpan>? filterConfig)
    {
        if (filterConfig is null || filterConfig.Count == 0)
        {
            return null;
        }

        // Intervals of zero or less, and the None case, are left out, so those events go through
        // the normal capacity check.
        return filterConfig
            .Where(pair => pair.Value > TimeSpan.Zero && pair.Key != Event.PayloadOneofCase.None)
            .ToDictionary(
                pair => pair.Key,
                pair => new LatestEventFilter<Event>(pair.Value, EnqueueFilteredEvent));
    }

    private void EnqueueFilteredEvent(Event eventItem)
    {
        // Filters always produce Event, so the forward only works when the queue itself holds
        // Event.
        if (typeof(T) != typeof(Event))
        {
            return;
        }

        _ = TryEnqueueCore((T)(object)eventItem);
    }
}
