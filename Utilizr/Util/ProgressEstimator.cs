using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Utilizr.Util
{
    /// <summary>
    /// One step of an estimated progress, expected to take the given time.
    /// </summary>
    public class ProgressEstimatorSegment
    {
        public long ExpectedDurationMs { get; }

        public ProgressEstimatorSegment(long expectedDurationMs)
        {
            ExpectedDurationMs = Math.Max(1, expectedDurationMs);
        }
    }

    /// <summary>
    /// Progress (0..1) estimated from elapsed time: each segment takes an equal share of the bar,
    /// filled as its expected time passes. The estimate stays below 1 until Finished(true).
    /// </summary>
    public class ProgressEstimator
    {
        private const int TICK_MS = 100;
        private const double MAX_ESTIMATE = 0.99;

        private readonly object _lock = new object();
        private readonly List<ProgressEstimatorSegment> _segments = new List<ProgressEstimatorSegment>();
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private Timer _timer;
        private double _percent;

        public event EventHandler PercentChanged;

        public ProgressEstimator(params ProgressEstimatorSegment[] segments)
        {
            AddSegments(segments);
        }

        public double Percent
        {
            get
            {
                lock (_lock)
                {
                    return _percent;
                }
            }
            set
            {
                lock (_lock)
                {
                    _percent = Math.Clamp(value, 0, 1);
                }
                PercentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsRunning => _timer != null && _stopwatch.IsRunning;

        public void AddSegments(params ProgressEstimatorSegment[] segments)
        {
            if (segments == null)
                return;
            lock (_lock)
            {
                _segments.AddRange(segments.Where(s => s != null));
            }
        }

        public void ClearSegments()
        {
            lock (_lock)
            {
                _segments.Clear();
            }
        }

        /// <summary>
        /// Starts estimating from the beginning.
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _stopwatch.Restart();
                _timer = new Timer(_ => Tick(), null, TICK_MS, TICK_MS);
            }
        }

        public void Pause()
        {
            lock (_lock)
            {
                _stopwatch.Stop();
            }
        }

        public void Resume()
        {
            lock (_lock)
            {
                if (_timer != null)
                    _stopwatch.Start();
            }
        }

        /// <summary>
        /// Stops estimating; with updatePercent the progress is set to 1.
        /// </summary>
        public void Finished(bool updatePercent)
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
                _stopwatch.Stop();
            }
            if (updatePercent)
                Percent = 1;
        }

        private void Tick()
        {
            double estimate;
            lock (_lock)
            {
                if (_timer == null || !_stopwatch.IsRunning || _segments.Count == 0)
                    return;
                estimate = Estimate(_stopwatch.ElapsedMilliseconds);
                if (estimate <= _percent)
                    return;
            }
            Percent = estimate;
        }

        private double Estimate(long elapsedMs)
        {
            double share = 1.0 / _segments.Count;
            double result = 0;
            long remaining = elapsedMs;
            foreach (var segment in _segments)
            {
                if (remaining >= segment.ExpectedDurationMs)
                {
                    result += share;
                    remaining -= segment.ExpectedDurationMs;
                    continue;
                }
                result += share * remaining / segment.ExpectedDurationMs;
                break;
            }
            return Math.Min(result, MAX_ESTIMATE);
        }
    }
}
