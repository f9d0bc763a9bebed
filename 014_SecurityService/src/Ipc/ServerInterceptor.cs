using Grpc.Core;
using Grpc.Core.Interceptors;
using Utilizr.Logging;

namespace Ipc.Interceptors.Server
{
    /// <summary>
    /// Sits in front of every IPC service call: logs the call and any exception a service lets
    /// escape, then passes the exception on unchanged.
    /// </summary>
    public class ServerInterceptor : Interceptor
    {
        private const string LOG_CAT = "ipc-server";

        /// <summary>
        /// Only unary and server-streaming calls are overridden; client-streaming and duplex calls
        /// go through the base Interceptor without this logging.
        /// </summary>
        public override async Task<TResponse> UnaryServerHandler<TRequest, TResponse>(TRequest request, ServerCallContext context, UnaryServerMethod<TRequest, TResponse> continuation)
        {
            // Logged at debug level for every call, before it runs.
            Log.Debug(LOG_CAT, $"call {context.Method}");
            try
            {
                return await continuation(request, context);
            }
            catch (Exception e)
            {
                Log.Exception(LOG_CAT, e, $"call {context.Method} failed");
                // A bare throw keeps the original stack trace, and the call fails for the app just
                // as it would without this interceptor.
                throw;
            }
        }

        public override async Task ServerStreamingServerHandler<TRequest, TResponse>(TRequest request, IServerStreamWriter<TResponse> responseStream, ServerCallContext context, ServerStreamingServerMethod<TRequest, TResponse> continuation)
        {
            Log.Debug(LOG_CAT, $"stream {context.Method}");
            try
            {
                await continuation(request, responseStream, context);
            }
            catch (Exception e)
            {
                Log.Exception(LOG_CAT, e, $"stream {context.Method} failed");
                throw;
            }
        }
    }
}
