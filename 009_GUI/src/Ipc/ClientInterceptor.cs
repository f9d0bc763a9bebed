using System;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Core.Interceptors;
using Utilizr.Logging;

namespace Ipc.Interceptors.Client
{
    /// <summary>
    /// Sits in front of every IPC call the GUI makes: logs a unary call that fails, then passes
    /// the exception on unchanged.
    /// </summary>
    public class ClientInterceptor : Interceptor
    {
        /// <summary>
        /// The log category under which failed calls are recorded.
        /// </summary>
        private const string LOG_CAT = "ipc-client";

        /// <summary>
        /// Only async unary calls are wrapped. Other call kinds go through the Interceptor base
        /// methods, which pass them on without logging.
        /// </summary>
        public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(TRequest request, ClientInterceptorContext<TRequest, TResponse> context, AsyncUnaryCallContinuation<TRequest, TResponse> continuation)
        {
            // The call is started first. The wrapper replaces only the response task and passes
            // the headers, status, trailers and Dispose of the original call through unchanged.
            var call = continuation(request, context);
            return new AsyncUnaryCall<TResponse>(
                LogFailure(call.ResponseAsync, context.Method.FullName),
                call.ResponseHeadersAsync,
                call.GetStatus,
                call.GetTrailers,
                call.Dispose);
        }

        private static async Task<TResponse> LogFailure<TResponse>(Task<TResponse> responseTask, string method)
        {
            try
            {
                // ConfigureAwait(false) keeps the continuation off the caller's synchronization
                // context, such as the WPF UI thread.
                return await responseTask.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Every exception is logged, a cancelled call included, since cancellation also
                // ends the response task with an exception.
                Log.Exception(LOG_CAT, e, $"call {method} failed");
                // `throw;` rethrows the same exception with its stack trace, so callers see
                // exactly what they would see without the interceptor.
                throw;
            }
        }
    }
}
