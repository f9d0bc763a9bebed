/*
 * Delivers SDK events to subscribers of EventReceived, either inline on the caller's thread when
 * capacity is zero or through a BoundedEventQueue drained by one background loop. Before
 * Initialize and after Deinitialize no queue exists, so RaiseEvent dispatches inline. Every
 * dispatch, inline or queued, is timed into the stats collector. Deinitialize cancels, waits for
 * the loop, then disposes the queue, so Initialize can run again to rebuild it all.
 */
using Microsoft.Extensions.Logging;
using Torroren.Sdk;

namespace MibeRex.Helpers;
internal sealed class AvEventManager : IDisposable
{
    private readonly ILogger _logger;
    private BoundedEventQueue<Event>? _queue;
    private CancellationTokenSource? _cts;
    private Task? _dispatchTask;
    private readonly object _eventLock = new();
    private readonly EventStatsCollector _statsCollector;

    internal event EventHandler? DroppedEventsCountChanged;
    private event Action<Event>? InternalEventReceived;

    /// <summary>
    /// Used by public wrapper to subscribe event.
    /// </summary>
    public event Action<Event>? EventReceived
    {
        add
        {
            lock (_eventLock) InternalEventReceived += value;
        }
        remove
        {
            lock (_eventLock) InternalEventReceived -= value;
        }
    }

    public AvEventManager(ILogger logger)
    {
        _logger = logger;
        _statsCollector = new EventStatsCollector(logger, TimeSpan.FromSeconds(60));
    }

    /// <summary>
    /// Zero before Initialize and after Deinitialize; each Initialize builds a fresh queue, so the
    /// count restarts at zero.
    /// </summary>
    public long DroppedEventsCount => _queue?.DroppedCount ?? 0;

    private void OnQueueDropped(object? sender, EventArgs e)
    {
        DroppedEventsCountChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Initialize(int capacity, CancellationToken cancellationToken, IReadOnlyDictionary<Event.PayloadOneofCase, TimeSpan>? eventFilterConfig = null)
    {
        // Tears down any earlier queue, loop and token source first, so a second Initialize leaves
        // one dispatch loop rather than two.
        Deinitialize();
        // Linked so that either the caller's token or the Cancel in Deinitialize stops the loop
        // and the stats collector.
        _cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        _statsCollector.Start(_cts.Token);

        // Only zero selects inline mode; a negative value reaches BoundedEventQueue, whose
        // constructor throws ArgumentOutOfRangeException.
        if (capacity == 0)
        {
            _logger?.LogWarning("Event buffer disabled (capacity = 0). Event handlers will execute inline on the gRPC thread.");
            return;
        }

        // Payload cases in eventFilterConfig with a positive interval go to a LatestEventFilter
        // inside the queue instead of straight into it; entries for None or with zero or negative
        // intervals are ignored.
        _queue = new BoundedEventQueue<Event>(capacity, eventFilterConfig);
        _queue.Dropped += OnQueueDropped;
        _queue.DepthSampled += OnQueueDepthSampled;

        // One consumer, so handlers run one event at a time, in dequeue order, on a thread-pool
        // thread.
        _dispatchTask = Task.Run(DispatchLoop);
    }

    public void RaiseEvent(Event eventMsg)
    {
        if (_queue == null)
        {
            // Disabled capacity → direct dispatch
            DispatchToInternalHandlers(eventMsg);
            return;
        }

        // False only when the queue already holds capacity events; the queue has then counted the
        // drop and raised Dropped, which OnQueueDropped forwards. Filtered payload cases always
        // report true.
        if (!_queue.TryEnqueue(eventMsg))
        {
            _logger?.LogWarning("Event dropped: {message}", eventMsg.PayloadCase);
        }
    }

    /// <summary>
    /// Internal delegation - invokes all subscribers with exception handling.
    /// </summary>
    private void DispatchToInternalHandlers(Event eventMsg)
    {
        var start = System.Diagnostics.Stopwatch.GetTimestamp();
        Action<Event>? handler;

        lock (_eventLock)
        {
            handler = InternalEventReceived; // GetInvocationList snapshot so no copy is needed.
        }

        if (handler == null)
        {
            RecordDispatchStat(eventMsg, start);
            return;
        }

        // Each subscriber is invoked on its own so one that throws is logged and the rest still
        // receive the event.
        foreach (Action<Event> subscriber in handler.GetInvocationList().Cast<Action<Event>>())
        {
            try
            {
                subscriber(eventMsg);
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error processing event {eventName} in handler {handler}.{name}", 
                    eventMsg.PayloadCase, subscriber.Method.DeclaringType?.FullName, subscriber.Method.Name);
            }
        }

        RecordDispatchStat(eventMsg, start);
    }

    private async Task DispatchLoop()
    {
        try
        {
            while (!_cts!.IsCancellationRequested)
            {
                Event eventMsg = await _queue!.DequeueAsync(_cts.Token).ConfigureAwait(false);
                DispatchToInternalHandlers(eventMsg);
            }
        }
        catch (OperationCanceledException)
        {
            _logger?.LogDebug("Event dispatch loop canceled");
        }
        catch (Exception ex)
        {
            // Any other exception, such as the queue's signaled-but-empty error, ends the loop
            // until the next Initialize.
            _logger?.LogError(ex, "Fatal error in event dispatch loop");
        }
    }

    public void Deinitialize()
    {
        // Signal cancellation and stop background processing first
        _cts?.Cancel();

        try
        {
            // Waiting before disposing keeps the loop from touching the queue's semaphore after
            // Dispose.
            _dispatchTask?.Wait();
        }
        catch
        {
            // Ignore exceptions during shutdown
        }

        // Then close the queue
        if (_queue != null)
        {
            _queue.Dropped -= OnQueueDropped;
            _queue.DepthSampled -= OnQueueDepthSampled;
            _queue.Dispose();
        }

        _statsCollector.Stop();
        _cts?.Dispose();
        _queue = null;
        _cts = null;
        _dispatchTask = null;
    }

    public void Dispose()
    {
        Deinitialize();
        lock (_eventLock)
        {
            // Subscribers are cleared only here; Deinitialize keeps them, so a re-initialized
            // manager delivers to the same handlers.
            InternalEventReceived = null;
        }
        _statsCollector.Dispose();
    }

    private void OnQueueDepthSampled(int depth)
    {
        _statsCollector.RecordQueueDepthSample(depth);
    }
    private void RecordDispatchStat(Event eventMsg, long start)
    {
        // Converts Stopwatch ticks to milliseconds: with Frequency 10,000,000 and 25,000 elapsed
        // ticks, 25,000 × 1000 / 10,000,000 = 2.5 ms.
        double elapsedMs = (System.Diagnostics.Stopwatch.GetTimestamp() - start) * 1000.0 / System.Diagnostics.Stopwatch.Frequency;
        _statsCollector.RecordDispatch(elapsedMs, eventMsg.PayloadCase);
    }
}
