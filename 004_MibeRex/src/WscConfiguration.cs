/*
 * Exposes WSC registration and expiration settings as blocking calls on the AVClient's WscConfig
 * gRPC client, and re-raises the client's WscRegistered events as WscRegisterStateChanged. Each
 * command follows the same pattern: check that the client and its WscConfig exist, build the
 * protobuf request, make the call, then translate failures. RpcException is mapped through
 * GrpcExceptionHandler, and anything else is wrapped in MibeRexException. The constructor
 * subscribes to EventReceived and Dispose removes that handler, so instances should be disposed
 * once events are no longer wanted.
 */
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using MibeRex.Mapper;
using Microsoft.Extensions.Logging;
using System.Globalization;
using Google.Protobuf.WellKnownTypes;
using Torroren.Sdk.Common;

namespace MibeRex
{
    public class WscConfiguration : IWscConfiguration
    {
        /// <summary>
        /// Shared client; Dispose only detaches the event handler and never disposes this client.
        /// </summary>
        private readonly AVClient _avClient;
        private readonly ILogger<WscConfiguration> _logger;
        private readonly IDataMapper _mapper;

        /// <summary>
        /// Set by Dispose(bool) so that repeated Dispose calls do nothing.
        /// </summary>
        private bool _disposed;

        public WscConfiguration(AVClient client, ILogger<WscConfiguration> logger)
        {
            _avClient = client;
            // Taken from the client, so event payloads are converted with the client's mapper.
            _mapper = _avClient.Mapper;
            _logger = logger;
            // This subscription keeps the instance reachable from the client until Dispose removes
            // it.
            _avClient.EventReceived += OnEventReceived;
        }

        public event EventHandler<WscRegisterState>? WscRegisterStateChanged;

        private void OnEventReceived(Torroren.Sdk.Event evt)
        {
            // Only WscRegistered payloads are handled; any other payload case falls through the
            // switch and is ignored.
            switch (evt.PayloadCase)
            {
                case Torroren.Sdk.Event.PayloadOneofCase.WscRegistered:
                    {
                        var receivedState = evt.WscRegistered.State;
                        // The SDK state is converted to the library's WscRegisterState before
                        // raising, so subscribers never receive the SDK type.
                        var wrappedEventArgs = _mapper.Map<Torroren.Sdk.WscRegisterState, WscRegisterState>(receivedState);

                        _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [State={state}]", "WscRegistered", evt.WscRegistered.State);
                        SafeEventInvoker.SafeInvoke(_logger!, WscRegisterStateChanged, this, wrappedEventArgs, $"{evt.PayloadCase}");
                        break;
                    }
            }
        }

        public DateTime GetWscExpirationDate()
        {
            // Checks run before the request is built and outside the try, so these MibeRexExceptions
            // reach the caller unwrapped.
            _ = _avClient ?? throw new MibeRexException("AVClient has not been initialized.");
            _ = _avClient.WscConfig ?? throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();

            try
            {
                // Blocking unary call; the expiration date comes back as a string, not as a
                // timestamp.
                var response = _avClient.WscConfig.GetWscExpirationDate(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [DateTime={time}]", "GetWscExpirationDate", response.DateTime);
                // TryParse uses the current culture, so which strings are accepted depends on the
                // machine's culture settings.
                if (DateTime.TryParse(response.DateTime, out var expirationDate))
                {
                    return expirationDate;
                }
                else
                {
                    _logger?.LogError("Error trying to parse datetime: {time}", response.DateTime);
                    // This throw sits inside the try, so the general catch below wraps it in
                    // another MibeRexException with an "Unexpected error" prefix.
                    throw new MibeRexException("Error trying to parse datetime:  " + response.DateTime);
                }
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                // Map hands back the exception to throw through its out parameter; a throw inside
                // a catch clause is not caught by the following catch, so it reaches the caller as
                // is.
                GrpcExceptionHandler.Map(ex, out var exception);
                throw exception;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get WSC expiration date: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void SetWscExpirationDate(DateTime expirationDate)
        {
            _ = _avClient ?? throw new MibeRexException("AVClient has not been initialized.");
            _ = _avClient.WscConfig ?? throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            // Sent in a fixed invariant-culture format with whole-second precision; fractions of a
            // second and the DateTime Kind are dropped, so the server receives a time with no zone
            // information.
            var date = expirationDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            var request = new DateTimeRequest
            {
                DateTime = date
            };

            try
            {
                // Logged before the call, so the request line appears even when the call then
                // fails.
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [DateTime={time}]", "SetWscExpirationDate", request.DateTime);
                _avClient.WscConfig.SetWscExpirationDate(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                // The RpcException handler must stay ahead of the general one, because C# rejects
                // a catch of a derived type placed after a catch of its base.
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var exception);
                throw exception;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to set wsc expiration date: {message}", ex.Message);
                // Keeps the original exception as InnerException, so the cause is still available
                // behind the generic message.
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void RemoveWscExpirationDate()
        {
            _ = _avClient ?? throw new MibeRexException("AVClient has not been initialized.");
            _ = _avClient.WscConfig ?? throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            // The call carries no data, but the RPC still requires an Empty message as its
            // request.
            var request = new Empty();

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}]", "RemoveWscExpirationDate");
                // Nothing is returned to check; success means only that no exception was thrown.
                _avClient.WscConfig.RemoveWscExpirationDate(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var exception);
                throw exception;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to remove wsc expiration date: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void EnableFreeFunctionality()
        {
            _ = _avClient ?? throw new MibeRexException("AVClient has not been initialized.");
            _ = _avClient.WscConfig ?? throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}]", "EnableFreeFunctionality");
                // The response is discarded, so failures surface only as the exceptions translated
                // below.
                _avClient.WscConfig.EnableFreeFunctionality(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var exception);
                throw exception;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to enable free functionality: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void DisableFreeFunctionality()
        {
            _ = _avClient ?? throw new MibeRexException("AVClient has not been initialized.");
            _ = _avClient.WscConfig ?? throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}]", "DisableFreeFunctionality");
                // Same shape as EnableFreeFunctionality; the response is ignored and only
                // exceptions signal failure.
                _avClient.WscConfig.DisableFreeFunctionality(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var exception);
                throw exception;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to disable free functionality: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void Register(string productName, string pathToRedemption)
        {
            _ = _avClient ?? throw new MibeRexException("AVClient has not been initialized.");
            _ = _avClient.WscConfig ?? throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            // Both arguments are copied into the protobuf message without any checks in this
            // method.
            var request = new Torroren.Sdk.Wscconfig.RegisterRequestMsg
            {
                ProductName = productName,
                RedemptionPath = pathToRedemption
            };

            try
            {
                // Product name and redemption path are written to the debug log before the call.
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [ProductName={name}, RedemptionPath={path}]]", "Register", request.ProductName, request.RedemptionPath);
                _avClient.WscConfig.Register(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var exception);
                throw exception;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to register to WSC: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void Unregister()
        {
            _ = _avClient ?? throw new MibeRexException("AVClient has not been initialized.");
            _ = _avClient.WscConfig ?? throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}]", "Unregister");
                // Takes no parameters; as with the other commands, the response is not read.
                _avClient.WscConfig.Unregister(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var exception);
                throw exception;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to unregister from WSC: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public bool IsRegistered()
        {
            _ = _avClient ?? throw new MibeRexException("AVClient has not been initialized.");
            _ = _avClient.WscConfig ?? throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();

            try
            {
                // response.Value is the only field read, and it is returned unchanged after
                // logging.
                var response = _avClient.WscConfig.IsRegistered(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Registered={registered}]", "IsRegistered", response.Value);
                return response.Value;
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var exception);
                throw exception;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to check if it is registered to WSC: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to finalize this instance, following the standard dispose
            // pattern.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first return here.
            if (_disposed)
                return;

            // The handler is detached only on an explicit Dispose, because touching another
            // managed object during finalization is not reliable.
            if (disposing)
            {
                // After this, WscRegistered events from the client are no longer forwarded to
                // WscRegisterStateChanged subscribers.
                _avClient.EventReceived -= OnEventReceived;
            }

            _disposed = true;
        }
    }
}
