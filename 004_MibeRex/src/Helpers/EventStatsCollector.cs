/*
 * Collects per-window statistics on event dispatch and logs them as text tables. Producer threads
 * call RecordDispatch and RecordQueueDepthSample, which append to shared lists and counters under
 * one lock. Start launches a ticker that, after each interval, snapshots and clears the window
 * under that lock, then formats and logs up to four tables outside it. Stop cancels the ticker,
 * waits for it and discards whatever the window held, so samples recorded between the last tick
 * and Stop are never logged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Torroren.Sdk;

namespace MibeRex.Helpers;

internal sealed class EventStatsCollector : IDisposable
{
    private readonly ILogger? _logger;
    private readonly TimeSpan _interval;
    private readonly object _lock = new();
    private readonly List<double> _dispatchDurationsMs = new();
    private readonly List<int> _queueDepthSamples = new();
    /// <summary>
    /// Dispatch counts per payload case for the current window, cleared on every tick along with
    /// the sample lists.
    /// </summary>
    private readonly Dictionary<Event.PayloadOneofCase, long> _eventTypeCounts = new();
    private long _processedEvents;
    private CancellationTokenSource? _cts;
    private Task? _tickerTask;

    public EventStatsCollector(ILogger? logger, TimeSpan interval)
    {
        _logger = logger;
        _interval = interval;
    }

    /// <summary>
    /// Sorts a copy and takes the middle value, or the mean of the two middle values for an even
    /// count: [3, 1, 2, 4] sorts to [1, 2, 3, 4], mid = 2, result (2 + 3) / 2 = 2.5; [5, 1, 9]
    /// gives 5. An empty list yields 0.
    /// </summary>
    private static double ComputeMedian(IReadOnlyList<double> samples)
    {
        if (samples.Count == 0)
        {
            return 0d;
        }

        var sorted = samples.OrderBy(v => v).ToArray();
        int mid = sorted.Length / 2;
        return sorted.Length % 2 == 0
            ? (sorted[mid - 1] + sorted[mid]) / 2d
            : sorted[mid];
    }

    public void Start(CancellationToken connectionToken)
    {
        // Calling Stop first makes Start restartable: any previous ticker is cancelled and
        // awaited, and the old window is cleared before a new one begins.
        Stop();

        // A linked source, so cancelling the connection token also ends the ticker, while Stop can
        // end it on its own.
        _cts = CancellationTokenSource.CreateLinkedTokenSource(connectionToken);
        _tickerTask = Task.Run(() => TickLoopAsync(_cts.Token));
    }

    public void Stop()
    {
        if (_cts == null)
        {
            return;
        }

        _cts.Cancel();
        try
        {
            // Blocks until the ticker exits; any exception from the task is swallowed, so shutdown
            // always goes on to the cleanup below.
            _tickerTask?.Wait();
        }
        catch
        {
            // best-effort on shutdown
        }

        _cts.Dispose();
        _cts = null;
        _tickerTask = null;

        ResetWindow();
    }

    public void RecordDispatch(double durationMs, Event.PayloadOneofCase payloadCase)
    {
        lock (_lock)
        {
            _dispatchDurationsMs.Add(durationMs);
            // Counted together with each duration sample, so within a window processed_events
            // equals the number of send_ms samples.
            _processedEvents++;
            if (_eventTypeCounts.TryGetValue(payloadCase, out var currentCount))
            {
                _eventTypeCounts[payloadCase] = currentCount + 1;
            }
            else
            {
                _eventTypeCounts[payloadCase] = 1;
            }
        }
    }

    public void RecordQueueDepthSample(int depth)
    {
        lock (_lock)
        {
            _queueDepthSamples.Add(depth);
        }
    }

    public void Dispose()
    {
        Stop();
    }

    private async Task TickLoopAsync(CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                // The first tables appear one full interval after Start; a cancellation during the
                // wait exits without logging the partial window.
                await Task.Delay(_interval, ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                break;
            }

            EmitWindowStats();
        }
    }

    private void EmitWindowStats()
    {
        List<double> dispatchSamples;
        List<int> queueDepthSamples;
        List<KeyValuePair<Event.PayloadOneofCase, long>> typeCounts;
        long processedEvents;
        int maxQueueDepth;

        lock (_lock)
        {
            // Copying and resetting in one locked step reports each sample in at most one window,
            // and keeps the slower formatting and logging below from holding the lock that
            // producers need.
            dispatchSamples = new List<double>(_dispatchDurationsMs);
            queueDepthSamples = new List<int>(_queueDepthSamples);
            typeCounts = _eventTypeCounts.ToList();
            processedEvents = _processedEvents;
            // Taken from the same snapshot, so the type table header matches the queue table; it
            // is 0 when no depth was sampled.
            maxQueueDepth = queueDepthSamples.Count > 0 ? queueDepthSamples.Max() : 0;
            ResetWindowUnsafe();
        }

        LogSendTable(dispatchSamples);
        LogQueueDepthTable(queueDepthSamples);
        LogThroughputTable(processedEvents);
        LogTypeTable(typeCounts, maxQueueDepth);
    }

    private void LogSendTable(IReadOnlyList<double> samples)
    {
        if (samples.Count == 0)
        {
            return;
        }

        double median = ComputeMedian(samples);
        double average = samples.Average();
        double maximum = samples.Max();

        var sb = new StringBuilder();
        sb.AppendLine(string.Format(
            CultureInfo.InvariantCulture,
            "EventSender stats ({0:0}s window)",
            _interval.TotalSeconds));
        sb.AppendLine("┌──────────────┬─────────┬─────────┬─────────┐");
        sb.AppendLine("│              │ Median  │ Average │ Maximum │");
        sb.AppendLine("├──────────────┼─────────┼─────────┼─────────┤");
        sb.AppendLine(string.Format(
            CultureInfo.InvariantCulture,
            "│ {0,-12} │ {1,7:0.000} │ {2,7:0.000} │ {3,7:0.000} │",
            "send_ms", median, average, maximum));
        sb.Append("└──────────────┴─────────┴─────────┴─────────┘");

        _logger?.LogInformation(sb.ToString());
    }

    private void LogQueueDepthTable(IReadOnlyList<int> samples)
    {
        if (samples.Count == 0)
        {
            return;
        }

        var queueValues = samples.Select(s => (double)s).ToList();
        // Median and average are rounded to whole depths, away from zero: samples [1, 2] have a
        // median and an average of 1.5, both shown as 2.
        int queueMedian = Convert.ToInt32(Math.Round(ComputeMedian(queueValues), MidpointRounding.AwayFromZero));
        int queueAverage = Convert.ToInt32(Math.Round(queueValues.Average(), MidpointRounding.AwayFromZero));
        int queueMaximum = samples.Max();

        var sb = new StringBuilder();
        sb.AppendLine(" ");
        sb.AppendLine("┌──────────────┬─────────┬─────────┬─────────┐");
        sb.AppendLine("│              │ Median  │ Average │ Maximum │");
        sb.AppendLine("├──────────────┼─────────┼─────────┼─────────┤");
        sb.AppendLine(string.Format(
            CultureInfo.InvariantCulture,
            "│ {0,-12} │ {1,7} │ {2,7} │ {3,7} │",
            "queue_depth", queueMedian, queueAverage, queueMaximum));
        sb.Append("└──────────────┴─────────┴─────────┴─────────┘");

        _logger?.LogInformation(sb.ToString());
    }

    private void LogThroughputTable(long processedEvents)
    {
        if (processedEvents <= 0)
        {
            return;
        }

        // The rate uses the configured interval, not the measured elapsed time: 1,200 events in a
        // 60 s window give 20.00 per second.
        double eventsPerSecond = processedEvents / _interval.TotalSeconds;
        var sb = new StringBuilder();
        sb.AppendLine(" ");
        sb.AppendLine("┌───────────────────────────────┬─────────┐");
        // N0 under the invariant culture adds thousands separators, so 1200 prints as 1,200.
        sb.AppendLine(string.Format(
            CultureInfo.InvariantCulture,
            "│ {0,-29} │ {1,7:N0} │",
            "processed_events", processedEvents));
        sb.AppendLine("├───────────────────────────────┼─────────┤");
        sb.AppendLine(string.Format(
            CultureInfo.InvariantCulture,
            "│ {0,-29} │ {1,7:0.00} │",
            "processed_events_per_second", eventsPerSecond));
        sb.Append("└───────────────────────────────┴─────────┘");

        _logger?.LogInformation(sb.ToString());
    }

    private void LogTypeTable(IReadOnlyList<KeyValuePair<Event.PayloadOneofCase, long>> typeCounts, int maxQueueDepth)
    {
        if (typeCounts.Count == 0)
        {
            return;
        }

        // Highest count first; equal counts are ordered by enum name with ordinal comparison, so
        // the row order stays stable between windows.
        var sorted = typeCounts.OrderByDescending(kv => kv.Value)
            .ThenBy(kv => kv.Key.ToString(), StringComparer.Ordinal);

        var sb = new StringBuilder();
        sb.AppendLine(string.Format(
            CultureInfo.InvariantCulture,
            "EventSender type breakdown (max queue >= {0})",
            maxQueueDepth));
        sb.AppendLine("┌──────────────────────────────────────────────────┬─────────┐");
        sb.AppendLine("│ event_type                                       │ Count   │");
        sb.AppendLine("├──────────────────────────────────────────────────┼─────────┤");

        foreach (var kv in sorted)
        {
            sb.AppendLine(string.Format(
                CultureInfo.InvariantCulture,
                "│ {0,-48} │ {1,7:N0} │",
                kv.Key.ToString(), kv.Value));
        }

        sb.Append("└──────────────────────────────────────────────────┴─────────┘");

        _logger?.LogInformation(sb.ToString());
    }

    private void ResetWindow()
    {
        lock (_lock)
        {
            ResetWindowUnsafe();
        }
    }

    /// <summary>
    /// Callers must hold _lock: EmitWindowStats calls this inside its own locked block, and
    /// ResetWindow takes the lock first.
    /// </summary>
    private void ResetWindowUnsafe()
    {
        _dispatchDurationsMs.Clear();
        _queueDepthSamples.Clear();
        _eventTypeCounts.Clear();
        _processedEvents = 0;
    }
}
