using Microsoft.Extensions.Logging;

namespace MibeRex.Transport;

/// <summary>
/// Defines the optimized Grpc.Core transport, allowing runtime opt-in
/// without depending on its implementation.
/// </summary>
public interface IGrpcCoreTransport
{
    /// <summary>
    /// Checks if the optimized binary transport is available and compatible.
    /// </summary>
    bool IsOptimizedAvailable(ILogger logger);

    /// <summary>
    /// Connects to a Unix Domain Socket using the optimized transport.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="config">Connection configuration</param>
    object ConnectUds(ILogger logger, Common.GrpcConnectionConfiguration config);

    /// <summary>
    /// Connects to a TCP endpoint using the optimized transport.
    /// </summary>
    /// <param name="logger">Logger instance</param>
    /// <param name="config">Connection configuration</param>
    object ConnectTcp(ILogger logger, Common.GrpcConnectionConfiguration config);
}
