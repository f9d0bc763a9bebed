/*
 * Client interceptor that passes each unary call, blocking or async, through WithDeadline and
 * forwards it with the adjusted options; streaming calls keep the Interceptor base behaviour and
 * their own deadlines.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using System;

namespace MibeRex.Helpers
{
    /// <summary>
    /// Sets a deadline of now plus the default timeout on unary calls that lack one, or whose
    /// deadline is earlier than that; the health check keeps any deadline it is given.
    /// </summary>
    internal class DeadlineInterceptor : Interceptor
    {
        private const string HealthCheckMethod = "/grpc.health.v1.Health/Check";
        private readonly TimeSpan _defaultTimeout;

        public DeadlineInterceptor(TimeSpan defaultTimeout)
        {
            _defaultTimeout = defaultTimeout;
        }

        private CallOptions WithDeadline(CallOptions options, string methodFullName)
        {
            var now = DateTime.UtcNow;
            // Deadlines are compared in UTC. With a 30 s default, a caller deadline 10 s away is
            // pushed out to 30 s, one 60 s away is kept, and DateTime.MaxValue counts as later and
            // is kept.
            var defaultDeadline = now.Add(_defaultTimeout);

            // A health check with no deadline still gets the default, since the exemption applies
            // only when a deadline is present.
            if (options.Deadline is { } deadline
                && (methodFullName == HealthCheckMethod || deadline >= defaultDeadline))
            {
                return options;
            }

            return options.WithDeadline(defaultDeadline);
        }

        public override TResponse BlockingUnaryCall<TRequest, TResponse>(
            TRequest request,
            ClientInterceptorContext<TRequest, TResponse> context,
            BlockingUnaryCallContinuation<TRequest, TResponse> continuation
        )
        {
            var options = WithDeadline(context.Options, context.Method.FullName);
            // The context is rebuilt because its options cannot be changed in place; method and
            // host pass through unchanged.
            return continuation(request,
                new ClientInterceptorContext<TRequest, TResponse>(
                    context.Method, context.Host, options));
        }

        public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(
            TRequest request,
            ClientInterceptorContext<TRequest, TResponse> context,
            AsyncUnaryCallContinuation<TRequest, TResponse> continuation
        )
        {
            var options = WithDeadline(context.Options, context.Method.FullName);
            return continuation(request,
                new ClientInterceptorContext<TRequest, TResponse>(
                    context.Method, context.Host, options));
        }
    }
}
