/*
 * Times every client-side unary and server-streaming gRPC call from start until its response is
 * fully received, logs calls that reach a minimum duration, and keeps two shared counters that
 * background timers report. Each intercepted call increments a total counter and an in-flight
 * counter when it starts. In-flight is decremented once when the call ends: in a finally block for
 * blocking unary calls, after the response task settles for async unary calls, and for server
 * streaming on the first of stream end, read error or disposal. One timer drains the total counter
 * every 60 seconds and logs it when above 10. The other reads in-flight at a configured interval
 * and logs it when above 20. Client-streaming and duplex calls are not overridden here, so they
 * never touch the counters.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace MibeRex.Helpers
{
    /// <summary>
    /// Logs a summary line when a gRPC call completes (after the response is fully received),
    /// only if the duration is >= GrpcRpcStatsConfig.ResolveRpcLogMinDurationMs().
    /// Includes the full method path (e.g. /package.Service/Method).
    /// </summary>
    internal sealed class RpcTimingInterceptor : Interceptor
    {
        /// <summary>
        /// The request counter is reset on every tick, so each logged count covers exactly one
        /// interval of this length.
        /// </summary>
        private static readonly TimeSpan RequestStatsInterval = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Static readonly, so the configured interval is read once per process when the type
        /// initializes, and later configuration changes do not affect it.
        /// </summary>
        private static readonly TimeSpan InFlightStatsInterval = TimeSpan.FromSeconds(GrpcRpcStatsConfig.ResolveInFlightStatsIntervalSec());

        private readonly ILogger _logger;
        private readonly long _minDurationMs;
        private readonly Timer _requestStatsTimer;
        private readonly Timer _inFlightStatsTimer;
        /// <summary>
        /// Calls started since the last request-stats tick; EmitRequestStats swaps it back to zero.
        /// </summary>
        private long _requestCount;
        /// <summary>
        /// Calls started but not yet ended; changed only through Interlocked because calls finish
        /// on arbitrary threads.
        /// </summary>
        private long _inFlightCount;

        /// <summary>
        /// Each instance owns its own timers and counters, so its stats cover only calls routed
        /// through this instance.
        /// </summary>
        public RpcTimingInterceptor(ILogger logger, long minDurationMs)
        {
            _logger = logger;
            _minDurationMs = minDurationMs;
            // Timer callbacks run on thread-pool threads, concurrently with calls that update the
            // counters.
            _requestStatsTimer = new Timer(_ => EmitRequestStats(), null, RequestStatsInterval, RequestStatsInterval);
            _inFlightStatsTimer = new Timer(_ => EmitInFlightStats(), null, InFlightStatsInterval, InFlightStatsInterval);
        }

        public override TResponse BlockingUnaryCall<TRequest, TResponse>(
            TRequest request,
            ClientInterceptorContext<TRequest, TResponse> context,
            BlockingUnaryCallContinuation<TRequest, TResponse> continuation)
            where TRequest : class
            where TResponse : class
        {
            // The call is counted before the continuation runs, and the finally block below
            // balances the in-flight decrement whether the continuation returns or throws.
            OnCallStarted();
            var start = Stopwatch.GetTimestamp();
            try
            {
                return continuation(request, context);
            }
            finally
            {
                OnCallEnded();
                // Runs in finally, so failed calls are timed and logged as well as successful
                // ones.
                LogIfNeeded(context.Method.FullName, start);
            }
        }

        public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(
            TRequest request,
            ClientInterceptorContext<TRequest, TResponse> context,
            AsyncUnaryCallContinuation<TRequest, TResponse> continuation)
            where TRequest : class
            where TResponse : class
        {
            OnCallStarted();
            var start = Stopwatch.GetTimestamp();
            // The continuation returns a pending call at once; timing stops only when
            // ResponseAsync settles, inside TrackTask.
            var inner = continuation(request, context);
            var responseTask = TrackTask(inner.ResponseAsync, context.Method.FullName, start);

            // Only the response task is replaced. Headers, status, trailers and disposal come from
            // the inner call, so awaiting the returned call awaits the timed task.
            return new AsyncUnaryCall<TResponse>(
                responseTask,
                inner.ResponseHeadersAsync,
                inner.GetStatus,
                inner.GetTrailers,
                inner.Dispose);
        }

        public override AsyncServerStreamingCall<TResponse> AsyncServerStreamingCall<TRequest, TResponse>(
            TRequest request,
            ClientInterceptorContext<TRequest, TResponse> context,
            AsyncServerStreamingCallContinuation<TRequest, TResponse> continuation)
            where TRequest : class
            where TResponse : class
        {
            OnCallStarted();
            var start = Stopwatch.GetTimestamp();
            var call = continuation(request, context);
            // Per-call flags captured by both the reader callback and the dispose delegate. Each
            // flag goes from 0 to 1 once, so the decrement and the log happen at most once even
            // when the stream ends and the call is later disposed.
            var completionLogged = 0;
            var inFlightEnded = 0;
            var wrappedReader = new TimingStreamReader<TResponse>(call.ResponseStream, () =>
            {
                EndCallOnce(ref inFlightEnded, context.Method.FullName, start, ref completionLogged);
            });
            return new AsyncServerStreamingCall<TResponse>(
                wrappedReader,
                call.ResponseHeadersAsync,
                call.GetStatus,
                call.GetTrailers,
                () =>
                {
                    // Disposal also ends the call, which covers consumers that stop reading early;
                    // the finally releases the counter even if the inner Dispose throws.
                    try
                    {
                        call.Dispose();
                    }
                    finally
                    {
                        EndCallOnce(ref inFlightEnded, context.Method.FullName, start, ref completionLogged);
                    }
                });
        }

        /// <summary>
        /// Whether the inner task yields a value, faults or is cancelled, the finally block
        /// decrements in-flight and logs the elapsed time, then the original outcome passes through
        /// unchanged.
        /// </summary>
        private async Task<TResponse> TrackTask<TResponse>(
            Task<TResponse> task,
            string methodPath,
            long start)
        {
            try
            {
                return await task.ConfigureAwait(false);
            }
            finally
            {
                OnCallEnded();
                LogIfNeeded(methodPath, start);
            }
        }

        /// <summary>
        /// Example: the stream reaches its end, so both flags go from 0 to 1 and the call is
        /// decremented and logged. When the consumer later disposes, both exchanges return 1 and
        /// nothing repeats.
        /// </summary>
        private void EndCallOnce(
            ref int inFlightEnded,
            string methodPath,
            long start,
            ref int completionLogged)
        {
            if (Interlocked.Exchange(ref inFlightEnded, 1) == 0)
            {
                OnCallEnded();
            }

            TryLogOnce(methodPath, start, ref completionLogged);
        }

        private void TryLogOnce(string methodPath, long start, ref int completionLogged)
        {
            // The first caller to swap the flag logs; concurrent or later callers see 1 and
            // return.
            if (Interlocked.Exchange(ref completionLogged, 1) != 0)
            {
                return;
            }
            LogIfNeeded(methodPath, start);
        }

        private void LogIfNeeded(string methodPath, long start)
        {
            // Converts Stopwatch ticks to milliseconds. With a frequency of 10,000,000 and a
            // difference of 25,000,000 ticks, elapsedMs is 2500.
            var elapsedMs = (Stopwatch.GetTimestamp() - start) * 1000.0 / Stopwatch.Frequency;
            // The comparison uses the unrounded value, so with a 500 ms threshold, 499.6 ms is
            // skipped. A threshold of 0 logs every call.
            if (elapsedMs < _minDurationMs)
            {
                return;
            }
            // The value is rounded and right-aligned to seven characters; with a null logger
            // nothing is written.
            _logger?.LogInformation("REQUEST TIME: {duration,7} ms - {methodPath}", Math.Round(elapsedMs), methodPath);
        }

        private void OnCallStarted()
        {
            Interlocked.Increment(ref _requestCount);
            Interlocked.Increment(ref _inFlightCount);
        }

        private void OnCallEnded()
        {
            Interlocked.Decrement(ref _inFlightCount);
        }

        private void EmitRequestStats()
        {
            // Reading and resetting happen in one atomic step, so calls counted during the tick
            // fall into the next interval instead of being lost.
            var requests = Interlocked.Exchange(ref _requestCount, 0);
            // An interval with 10 or fewer requests writes no line, but its count is still
            // discarded.
            if (requests > 10)
            {
                _logger?.LogInformation("gRPC requests in last {intervalSec}s: {count}",
                    (int)RequestStatsInterval.TotalSeconds, requests);
            }
        }

        private void EmitInFlightStats()
        {
            // The value is a live gauge, so it is read without being reset; Interlocked.Read keeps
            // the 64-bit read whole on 32-bit processes.
            var inFlight = Interlocked.Read(ref _inFlightCount);
            if (inFlight > 20)
            {
                _logger?.LogInformation("gRPC in-flight RPCs: {inFlight}", inFlight);
            }
        }

        /// <summary>
        /// Passes items through unchanged and invokes the completion callback when MoveNext returns
        /// false or throws.
        /// </summary>
        private sealed class TimingStreamReader<T> : IAsyncStreamReader<T>
        {
            private readonly IAsyncStreamReader<T> _inner;
            private readonly Action _onCompleted;

            public TimingStreamReader(IAsyncStreamReader<T> inner, Action onCompleted)
            {
                _inner = inner;
                _onCompleted = onCompleted;
            }

            public T Current => _inner.Current;

            public async Task<bool> MoveNext(CancellationToken cancellationToken)
            {
                try
                {
                    var hasNext = await _inner.MoveNext(cancellationToken).ConfigureAwait(false);
                    if (!hasNext)
                    {
                        // This fires again if the caller keeps calling MoveNext after the end; the
                        // once-flags in EndCallOnce absorb the repeats.
                        _onCompleted();
                    }
                    return hasNext;
                }
                catch
                {
                    // Cancellation through the token also arrives here, so a cancelled read ends
                    // the call before the exception is rethrown.
                    _onCompleted();
                    throw;
                }
            }
        }
    }
}
