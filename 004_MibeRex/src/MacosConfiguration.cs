/*
 * Queries macOS-specific environment state through the client's MacosConfig gRPC sub-client and
 * reports whether full disk access is available. The single operation checks that the client and
 * MacosConfig exist and sends an empty request. It logs the flag at debug level and returns it
 * directly, with no mapper involved. gRPC failures go through GrpcExceptionHandler, and other
 * failures are wrapped in MibeRexException.
 */
namespace MibeRex
{
    using MibeRex.Common;
    using MibeRex.Common.Exceptions;
    using MibeRex.Helpers;
    using Google.Protobuf.WellKnownTypes;
    using Grpc.Core;
    using Microsoft.Extensions.Logging;
    using Torroren.Sdk.Macos;
    using System;

    /// <inheritdoc/>
    public class MacosConfiguration : IMacosConfiguration
    {
        /// <summary>
        /// Only the client's MacosConfig sub-client is used; unlike Configuration and LogSettings,
        /// no mapper is taken from it.
        /// </summary>
        private readonly AVClient _avClient;
        private readonly ILogger<MacosConfiguration> _logger;
        /// <summary>
        /// Creates a new instance of MacosConfiguration.
        /// </summary>
        /// <param name="client">An instance of the gRPC client.</param>
        /// <param name="logger">An instance of the MacosConfiguration logger to track performance.</param>
        public MacosConfiguration(AVClient client, ILogger<MacosConfiguration> logger)
        {
            _avClient = client;
            _logger = logger;
        }

        /// <inheritdoc/>
        public bool GetEnvironmentState()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            // A null MacosConfig is reported as an unstarted client; the check is outside the try,
            // so the message reaches the caller as is.
            if (_avClient.MacosConfig == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }
            var request = new Empty();
            try
            {
                var rsp = _avClient.MacosConfig.GetEnvironmentState(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [FullDiskAccessAvailable={available}]", nameof(GetEnvironmentState), rsp.FullDiskAccessAvailable);
                // True means full disk access is available; the boolean is passed through
                // unmapped.
                return rsp.FullDiskAccessAvailable;
            }
            catch (RpcException err)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", err.StatusCode, err.Status.Detail);
                GrpcExceptionHandler.Map(err, out var mibeRexException);
                throw mibeRexException;
            }
            catch (Exception err)
            {
                // Catches anything other than RpcException, such as a null response failing on the
                // property read, and keeps it as the inner exception.
                _logger?.LogError(err, "Error trying to get environment state: {message}", err.Message);
                throw new MibeRexException($"Unexpected error: {err.Message}", err);
            }
        }
    }
}
