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
        private long _stopwatchOffsetMs;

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
                _stopwatchOffsetMs = 0;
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
        /// Marks the current segment finished: the estimate jumps to the start of the next
        /// segment (when it was behind) and goes on from there.
        /// </summary>
        public void SegmentDone()
        {
            double target;
            lock (_lock)
            {
                if (_segments.Count == 0)
                    return;
                var elapsed = _stopwatch.ElapsedMilliseconds + _stopwatchOffsetMs;
                long sum = 0;
                int done = 0;
                foreach (var segment in _segments)
                {
                    done++;
                    sum += segment.ExpectedDurationMs;
                    if (sum > elapsed)
                        break;
                }
                target = Math.Min((double)done / _segments.Count, MAX_ESTIMATE);
                // Move the clock to the end of that segment so the estimate continues from there.
                _stopwatchOffsetMs += Math.Max(0, sum - elapsed);
                if (target <= _percent)
                    return;
            }
            Percent = target;
        }

        /// <summary>
        /// Stops estimating; with updatePercent the progress is set to 1.
        /// </summary>
        public void Finished(bool updatePercent = true)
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
                estimate = Estimate(_stopwatch.ElapsedMilliseconds + _stopwatchOffsetMs);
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
