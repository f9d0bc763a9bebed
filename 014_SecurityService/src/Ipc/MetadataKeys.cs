using System.Net.Sockets;
using System.Text;
using Grpc.Core;

namespace Ipc.Interceptors
{
    /// <summary>
    /// Turns a service-side failure into the RpcException the app receives.
    /// </summary>
    public static class MetadataKeys
    {
        /// <summary>
        /// Trailer the app reads as "the service could not reach the network".
        /// </summary>
        public const string StatusDetails = "grpc-status-details-bin";

        /// <summary>
        /// The exception's message becomes the status detail. With markNetworkFailure, a failure
        /// caused by the network (an HttpRequestException or SocketException anywhere in the chain)
        /// also gets the StatusDetails trailer.
        /// </summary>
        public static RpcException CreateRpcException(this Exception ex, bool markNetworkFailure = false)
        {
            var trailers = new Metadata();
            if (markNetworkFailure && IsNetworkFailure(ex))
            {
                trailers.Add(StatusDetails, Encoding.UTF8.GetBytes(ex.Message ?? string.Empty));
            }

            return new RpcException(new Status(StatusCode.Internal, ex.Message ?? string.Empty), trailers);
        }

        private static bool IsNetworkFailure(Exception ex)
        {
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (e is HttpRequestException || e is SocketException)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
