/*
 * Reads and changes the remote log level through the client's LogSettings gRPC sub-client. The
 * mapper taken from the client translates levels between MibeRex.Common.LogLevel and
 * Torroren.Sdk.LogLevel, in one direction for each operation. Both methods check that the client
 * and its LogSettings sub-client exist before the call and log the payload at debug level. They
 * convert gRPC errors via GrpcExceptionHandler and wrap any other failure in MibeRexException.
 */
namespace MibeRex
{
    using MibeRex.Common;
    using MibeRex.Common.Exceptions;
    using MibeRex.Helpers;
    using MibeRex.Mapper;
    using Google.Protobuf.WellKnownTypes;
    using Grpc.Core;
    using Microsoft.Extensions.Logging;
    using Torroren.Sdk.Logsettings;
    using System;

    /// <inheritdoc/>
    public class LogSettings : ILogSettings
    {
        /// <summary>
        /// A null LogSettings sub-client on this client is treated as an unstarted client by both
        /// methods.
        /// </summary>
        private readonly AVClient _avClient;
        private readonly IDataMapper _mapper;
        private readonly ILogger<LogSettings> _logger;
        /// <summary>
        /// Creates a new instance of LogSettings.
        /// </summary>
        /// <param name="client">An instance of the gRPC client.</param>
        /// <param name="logger">An instance of the LogSettings logger to track performance.</param>
        public LogSettings(AVClient client, ILogger<LogSettings> logger)
        {
            _avClient = client;
            _mapper = _avClient.Mapper;
            _logger = logger;
        }

        /// <inheritdoc/>
        public MibeRex.Common.LogLevel GetLogLevel()
        {
            // The guards are outside the try, so their own MibeRexException isn't caught and
            // re-wrapped by the general handler.
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.LogSettings == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }
            var request = new Empty();
            try
            {
                var rsp = _avClient.LogSettings.GetLogLevel(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [LogLevel={level}]", nameof(GetLogLevel), rsp.Level);
                // The wire level is mapped back to the public enum; if mapping throws, it is
                // caught below and reported as an unexpected error.
                return _mapper.Map<Torroren.Sdk.LogLevel, MibeRex.Common.LogLevel>(rsp.Level);
            }
            catch (RpcException err)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", err.StatusCode, err.Status.Detail);
                GrpcExceptionHandler.Map(err, out var mibeRexException);
                throw mibeRexException;
            }
            catch (Exception err)
            {
                _logger?.LogError(err, "Error getting log level: {message}", err.Message);
                throw new MibeRexException($"Unexpected error: {err.Message}", err);
            }
        }

        /// <inheritdoc/>
        public void SetLogLevel(MibeRex.Common.LogLevel level)
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.LogSettings == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }
            try
            {
                // The request is built inside the try, so if the mapper throws for the given
                // level, the caller receives a MibeRexException rather than the raw error.
                var request = new SetLogLevelRequest
                {
                    Level = _mapper.Map<MibeRex.Common.LogLevel, Torroren.Sdk.LogLevel>(level)
                };
                // Logs the mapped wire value, not the caller's enum, and does so before the call,
                // so the entry appears even when the call fails.
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [LogLevel={level}]", nameof(SetLogLevel), request.Level);
                // Nothing from the reply is used; success is signalled only by the absence of an
                // exception.
                _avClient.LogSettings.SetLogLevel(request);
            }
            catch (RpcException err)
            {
                // Same gRPC conversion as GetLogLevel: status code and detail are logged, then
                // GrpcExceptionHandler produces the exception to throw.
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", err.StatusCode, err.Status.Detail);
                GrpcExceptionHandler.Map(err, out var mibeRexException);
                throw mibeRexException;
            }
            catch (Exception err)
            {
                _logger?.LogError(err, "Error setting log level: {message}", err.Message);
                throw new MibeRexException($"Unexpected error: {err.Message}", err);
            }
        }
    }
}
