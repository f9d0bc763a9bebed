/*
 * Translates an RpcException into the SDK's exception types by status code, keeping the original
 * as the inner exception; the result comes back through the out parameter rather than being
 * thrown.
 */
using Grpc.Core;
using Microsoft.Extensions.Logging;
using MibeRex.Common.Exceptions;

namespace MibeRex.Helpers
{
    internal static class GrpcExceptionHandler
    {
        public static void Map(RpcException rpcEx, out MibeRexException sdkEx)
        {
            switch (rpcEx.StatusCode)
            {
                // PermissionDenied, Unavailable and DeadlineExceeded get fixed messages; the other
                // mapped codes append the server's Status.Detail text.
                case StatusCode.PermissionDenied:
                    sdkEx = new AvLicenseException("Invalid or expired license.", rpcEx);
                    break;

                case StatusCode.Unavailable:
                    sdkEx = new AvConnectionException("Service unavailable.", rpcEx);
                    break;

                // A timeout, including one set by DeadlineInterceptor, surfaces as
                // AvCommunicationException rather than AvConnectionException.
                case StatusCode.DeadlineExceeded:
                    sdkEx = new AvCommunicationException("Service call timed out.", rpcEx);
                    break;

                case StatusCode.Unknown:
                    sdkEx = new AvCommunicationException($"Error while executing command: {rpcEx.Status.Detail}", rpcEx);
                    break;

                case StatusCode.InvalidArgument:
                    sdkEx = new AvCommunicationException($"Invalid argument in the request: {rpcEx.Status.Detail}", rpcEx);
                    break;

                case StatusCode.Internal:
                    sdkEx = new AvCommunicationException($"Internal server error during request processing: {rpcEx.Status.Detail}", rpcEx);
                    break;

                // Any other code, Cancelled included, becomes a plain MibeRexException.
                default:
                    sdkEx = new MibeRexException($"Unexpected gRPC error: {rpcEx.Status.Detail}", rpcEx);
                    break;
            }
        }
    }
}
