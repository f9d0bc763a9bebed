/*
 * Exposes license operations over the client's Config gRPC sub-client: replacing the OEM license
 * from a file path and reading the license expiration date. Each method first checks that the
 * client and its Config sub-client exist, then sends a request and logs the payload at debug
 * level. It returns the mapped or raw response. gRPC failures are converted through
 * GrpcExceptionHandler, and any other failure is wrapped in MibeRexException with the original as
 * the inner exception.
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
    using Torroren.Sdk.Common;
    using Torroren.Sdk.Config;
    using System;

    /// <inheritdoc/>
    public class Configuration : IConfiguration
    {
        /// <summary>
        /// Shared client whose Config property carries the remote calls; it also supplies the
        /// mapper.
        /// </summary>
        private readonly AVClient _avClient;
        private readonly IDataMapper _mapper;
        private readonly ILogger<Configuration> _logger;
        /// <summary>
        /// Creates a new instance of Configuration.
        /// </summary>
        /// <param name="client">An instance of the gRPC client.</param>
        /// <param name="logger">An instance of the Configuration logger to track performance.</param>
        public Configuration(AVClient client, ILogger<Configuration> logger)
        {
            _avClient = client;
            // The mapper comes from the client, so this class and the client use the same
            // translation between Torroren.Sdk and MibeRex.Common types.
            _mapper = _avClient.Mapper;
            _logger = logger;
        }

        /// <inheritdoc/>
        public MibeRex.Common.UpdateLicenseResult UpdateOemLicense(string newLicensePath)
        {
            // Both guards sit outside the try block, so their MibeRexException reaches the caller
            // as is instead of being re-wrapped as an unexpected error.
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.Config == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }
            // Only the path string is sent and it is not checked locally, so an empty or missing
            // path is left for the service to reject.
            var request = new FilePathRequest
            {
                Path = newLicensePath
            };
            try
            {
                var rsp = _avClient.Config.UpdateOemLicense(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [Path={path}] | Response payload: [UpdateLicenseResult={response}]", nameof(UpdateOemLicense), request.Path, rsp.Version);
                // Mapping runs inside the try, so if translating the returned version throws, the
                // caller gets an "Unexpected error" MibeRexException.
                return _mapper.Map<Torroren.Sdk.UpdateLicenseResult, MibeRex.Common.UpdateLicenseResult>(rsp.Version);
            }
            catch (RpcException err)
            {
                // RpcException is caught ahead of the general handler so gRPC status codes get
                // their specific mapping rather than the generic wrapper.
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", err.StatusCode, err.Status.Detail);
                // GrpcExceptionHandler supplies the exception to throw through its out parameter.
                GrpcExceptionHandler.Map(err, out var mibeRexException);
                throw mibeRexException;
            }
            catch (Exception err)
            {
                // Catches everything else, including errors from logging or mapping, and keeps the
                // original as the inner exception.
                _logger?.LogError(err, "Error trying to update OEM license: {message}", err.Message);
                throw new MibeRexException($"Unexpected error: {err.Message}", err);
            }
        }

        /// <inheritdoc/>
        public string LicenseExpirationDate()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.Config == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }
            var request = new Empty();
            try
            {
                var rsp = _avClient.Config.GetLicenseExpirationDate(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [ExpirationDate={date}]", "GetLicenseExpirationDate", rsp?.Value);
                // The date string is returned as sent, with no parsing; a null response yields
                // null rather than throwing.
                return rsp?.Value;
            }
            catch (RpcException err)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", err.StatusCode, err.Status.Detail);
                GrpcExceptionHandler.Map(err, out var mibeRexException);
                throw mibeRexException;
            }
            catch (Exception err)
            {
                _logger?.LogError(err, "Error trying to get license expiration date: {message}", err.Message);
                throw new MibeRexException($"Unexpected error: {err.Message}", err);
            }
        }
    }
}
