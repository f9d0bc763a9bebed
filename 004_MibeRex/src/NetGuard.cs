/*
 * Wraps the NetGuard gRPC stub of an AVClient behind the INetGuard interface. Each property and
 * method calls EnsureInitialized, builds a protobuf request, logs it at debug level and makes one
 * blocking call on _avClient.NetGuard. Failures go through two helpers, so both RpcException and
 * any other exception reach callers as MibeRexException. In the other direction, the constructor
 * subscribes to the client's EventReceived, and OnEventReceived maps each supported payload to its
 * MibeRex.Common type and raises the matching public event. Dispose removes that subscription; the
 * client itself is never created or disposed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using MibeRex.Mapper;
using Grpc.Core;
using Google.Protobuf.WellKnownTypes;
using MibeRex.Common;
using Torroren.Sdk;
using Microsoft.Extensions.Logging;
using Torroren.Sdk.Common;

namespace MibeRex
{
    /// <summary>
    ///     Class in charge of configuring, controlling and accessing information for the netGuard.
    /// </summary>
    public class NetGuard : INetGuard
    {
        /// <summary>
        /// Deadline length given only to StopProtection and IsActive; every other call here passes
        /// no deadline argument. It is added to the time of each call, so a call that runs longer
        /// than 15 seconds fails with an RpcException of status DeadlineExceeded, which then goes
        /// through LogAndThrowRpcException.
        /// </summary>
        private static readonly TimeSpan ExtendedCmdTimeout = TimeSpan.FromSeconds(15);

        private readonly AVClient _avClient;
        /// <summary>
        /// Taken from the client once, at construction; only OnEventReceived uses it, to turn
        /// Torroren.Sdk event payloads into MibeRex.Common types.
        /// </summary>
        private readonly IDataMapper _mapper;
        private readonly ILogger<NetGuard> _logger;
        /// <summary>
        /// Set by Dispose(bool) so a second Dispose does not unsubscribe again; the RPC members do
        /// not read it.
        /// </summary>
        private bool _disposed;

        /// <summary>
        ///     Initializes the NetGuard with an AVClient.
        /// </summary>
        public NetGuard(AVClient client, ILogger<NetGuard> logger)
        {
            _avClient = client;
            _mapper = _avClient.Mapper;
            _logger = logger;

            // The handler stays attached until Dispose removes it. While attached, the client's
            // delegate holds a reference to this instance and keeps it reachable.
            _avClient.EventReceived += OnEventReceived;
        }

        #region Validation

        /// <summary>
        /// Called at the start of every operation, before any request is built. It throws
        /// MibeRexException when the client is missing or its NetGuard stub is null, which is the
        /// case until Start() has been called.
        /// </summary>
        private void EnsureInitialized()
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.NetGuard == null)
                throw new MibeRexException(
                    "AVClient has not been started. Call Start() before using this operation.");
        }

        #endregion

        #region Configuration

        /// <inheritdoc />
        public string DomainBlockPage
        {
            // Write-only, so the configured path cannot be read back through this class. The
            // string is passed as given, with no check here that it is non-empty or points to an
            // existing file.
            set
            {
                // EnsureInitialized and the request construction sit outside the try, so their
                // exceptions reach the caller unwrapped rather than becoming an "Unexpected error"
                // MibeRexException.
                EnsureInitialized();
                var request = new FilePathRequest { Path = value };

                try
                {
                    // Logged before the call, so the debug line appears even when the call then
                    // fails.
                    _logger?.LogDebug(
                        "[gRPC] Command: {commandName} | Request: [Path={path}]",
                        "ConfigureDomainBlockPage", value);

                    // Unary call with no deadline; its response is discarded.
                    _avClient.NetGuard.ConfigureDomainBlockPage(request);
                }
                catch (RpcException rpcEx)
                {
                    // RpcException has to be caught before Exception. The general catch would
                    // otherwise take it, and C# rejects the reverse order at compile time.
                    LogAndThrowRpcException(rpcEx, "set domain block page");
                }
                catch (Exception ex)
                {
                    LogAndThrowException(ex, "set domain block page");
                }
            }
        }

        /// <inheritdoc />
        public string MalwareBlockPage
        {
            // Same flow as DomainBlockPage, differing only in the stub method and the log text.
            set
            {
                EnsureInitialized();
                var request = new FilePathRequest { Path = value };

                try
                {
                    _logger?.LogDebug(
                        "[gRPC] Command: {commandName} | Request: [Path={path}]",
                        "ConfigureMalwareBlockPage", value);

                    _avClient.NetGuard.ConfigureMalwareBlockPage(request);
                }
                catch (RpcException rpcEx)
                {
                    LogAndThrowRpcException(rpcEx, "set malware block page");
                }
                catch (Exception ex)
                {
                    LogAndThrowException(ex, "set malware block page");
                }
            }
        }

        /// <inheritdoc />
        public string CategoryBlockPage
        {
            // Same flow as the two block-page setters above.
            set
            {
                EnsureInitialized();
                var request = new FilePathRequest { Path = value };

                try
                {
                    _logger?.LogDebug(
                        "[gRPC] Command: {commandName} | Request: [Path={path}]",
                        "ConfigureCategoryBlockPage", value);

                    _avClient.NetGuard.ConfigureCategoryBlockPage(request);
                }
                catch (RpcException rpcEx)
                {
                    LogAndThrowRpcException(rpcEx, "set category block page");
                }
                catch (Exception ex)
                {
                    LogAndThrowException(ex, "set category block page");
                }
            }
        }

        /// <inheritdoc />
        public bool IsTlsProxyEnabled
        {
            // Logs after the call, so a failed call produces only the error log and no debug line.
            get
            {
                EnsureInitialized();
                var request = new Empty();

                try
                {
                    var response = _avClient.NetGuard.GetTlsProxyEnabled(request);

                    _logger?.LogDebug(
                        "[gRPC] Command: {commandName} | Response: [IsEnabled={value}]",
                        "GetTlsProxyEnabled", response.Value);

                    return response.Value;
                }
                catch (RpcException rpcEx)
                {
                    LogAndThrowRpcException(rpcEx, "get TLS proxy status");
                    // Never reached, because LogAndThrowRpcException always throws. The compiler
                    // cannot see that, so it requires a return on this path.
                    return false;
                }
                catch (Exception ex)
                {
                    LogAndThrowException(ex, "get TLS proxy status");
                    return false;
                }
            }
            set
            {
                EnsureInitialized();
                // Sends the value without reading the current one first, so setting the same value
                // again still makes a call.
                var request = new BooleanRequest { Value = value };

                try
                {
                    _logger?.LogDebug(
                        "[gRPC] Command: {commandName} | Request: [IsEnabled={value}]",
                        "SetTlsProxyEnabled", value);

                    _avClient.NetGuard.SetTlsProxyEnabled(request);
                }
                catch (RpcException rpcEx)
                {
                    LogAndThrowRpcException(rpcEx, "set TLS proxy status");
                }
                catch (Exception ex)
                {
                    LogAndThrowException(ex, "set TLS proxy status");
                }
            }
        }

        #endregion

        #region Protection

        /// <inheritdoc />
        public void StartProtection()
        {
            // Unlike StopProtection, this call carries no deadline.
            EnsureInitialized();
            var request = new Empty();

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}", "StartProtection");

                _avClient.NetGuard.StartProtection(request);
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "start net protection");
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "start net protection");
            }
        }

        /// <inheritdoc />
        public void StopProtection()
        {
            EnsureInitialized();
            var request = new Empty();

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}", "StopProtection");

                // UtcNow is used because gRPC takes deadlines as UTC times.
                _avClient.NetGuard.StopProtection(request, deadline: DateTime.UtcNow.Add(ExtendedCmdTimeout));
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "stop net protection");
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "stop net protection");
            }
        }

        /// <inheritdoc />
        public bool IsActive()
        {
            EnsureInitialized();
            var request = new Empty();

            try
            {
                // A false from the service and a timeout have different outcomes here: the first
                // returns false, the second throws MibeRexException through the mapping helper.
                var response = _avClient.NetGuard.IsActive(request, deadline: DateTime.UtcNow.Add(ExtendedCmdTimeout));

                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Response: [IsActive={active}]",
                    "IsActive", response.Value);

                return response.Value;
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "check if net protection is active");
                // As in the TLS getter, never reached; it only satisfies the compiler.
                return false;
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "check if net protection is active");
                return false;
            }
        }

        #endregion
        #region Permitted Domain

        /// <inheritdoc />
        public IList<string> ListPermittedDomains()
        {
            EnsureInitialized();
            var request = new Empty();

            try
            {
                var response = _avClient.NetGuard.ListPermittedDomains(request);

                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Response: [Domains=[{domains}]]",
                    "ListPermittedDomains", string.Join(",", response.Values));

                // ToList copies the repeated field into a new List, so callers can change the
                // returned list without touching the response. An empty response yields an empty
                // list, logged as Domains=[].
                return response.Values.ToList();
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "list permitted domains");
                // Never reached; the helper always throws.
                return new List<string>();
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "list permitted domains");
                return new List<string>();
            }
        }

        /// <inheritdoc />
        public void AddPermittedDomain(string domain)
        {
            EnsureInitialized();
            // No trimming, case folding or duplicate check happens here; the domain is sent as
            // given.
            var request = new DomainRequest { Domain = domain };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request: [Domain={domain}]",
                    "AddPermittedDomain", domain);

                _avClient.NetGuard.AddPermittedDomain(request);
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "add permitted domain");
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "add permitted domain");
            }
        }

        /// <inheritdoc />
        public void RemovePermittedDomain(string domain)
        {
            EnsureInitialized();
            // Whether removing an absent domain is an error is not decided in this method. Any
            // failure the service reports arrives as RpcException and is rethrown as
            // MibeRexException.
            var request = new DomainRequest { Domain = domain };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request: [Domain={domain}]",
                    "RemovePermittedDomain", domain);

                _avClient.NetGuard.RemovePermittedDomain(request);
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "remove permitted domain");
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "remove permitted domain");
            }
        }

        #endregion

        #region Permitted URL

        /// <inheritdoc />
        public IList<string> ListPermittedUrls()
        {
            EnsureInitialized();
            var request = new Empty();

            try
            {
                var response = _avClient.NetGuard.ListPermittedUrls(request);

                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Response: [Urls=[{urls}]]",
                    "ListPermittedUrls", string.Join(",", response.Values));

                // Same copy-and-log behavior as ListPermittedDomains.
                return response.Values.ToList();
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "list permitted urls");
                return new List<string>();
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "list permitted urls");
                return new List<string>();
            }
        }

        /// <inheritdoc />
        public void AddPermittedUrl(string url)
        {
            EnsureInitialized();
            // The URL is sent as given, with no parsing or normalization here.
            var request = new UrlRequest { Url = url };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request: [Url={url}]",
                    "AddPermittedUrl", url);

                _avClient.NetGuard.AddPermittedUrl(request);
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "add permitted url");
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "add permitted url");
            }
        }

        /// <inheritdoc />
        public void RemovePermittedUrl(string url)
        {
            EnsureInitialized();
            var request = new UrlRequest { Url = url };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request: [Url={url}]",
                    "RemovePermittedUrl", url);

                _avClient.NetGuard.RemovePermittedUrl(request);
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "remove permitted url");
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "remove permitted url");
            }
        }

        /// <inheritdoc />
        public void EnableBackendUrlAnalysis(bool enabled)
        {
            EnsureInitialized();
            // One boolean turns the analysis on or off; this class has no matching getter.
            var request = new BooleanRequest { Value = enabled };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request: [Enabled={enabled}]",
                    "EnableBackendUrlAnalysis", enabled);

                _avClient.NetGuard.EnableBackendUrlAnalysis(request);
            }
            catch (RpcException rpcEx)
            {
                LogAndThrowRpcException(rpcEx, "enable backend url analysis");
            }
            catch (Exception ex)
            {
                LogAndThrowException(ex, "enable backend url analysis");
            }
        }

        #endregion
        #region Events

        /// <inheritdoc />
        public event EventHandler<MibeRex.Common.ProtectionStatus> StatusChanged;

        /// <inheritdoc />
        public event EventHandler<MibeRex.Common.InfoOnDomainBlacklisted> OnDomainBlocked;

        /// <inheritdoc />
        public event EventHandler<MibeRex.Common.InfoOnFileDetected> OnFileDetected;

        /// <inheritdoc />
        public event EventHandler<MibeRex.Common.InfoOnWebContentCategoryMatch> OnWebContentCategoryMatch;

        /// <inheritdoc />
        public event EventHandler<MibeRex.Common.InfoOnInvalidCertificate> OnInvalidCertificate;

        /// <summary>
        /// Runs synchronously on whatever thread the client raises EventReceived on. Only the five
        /// payload cases below are handled. Any other case, including an empty payload, matches no
        /// branch and is dropped without logging.
        /// </summary>
        private void OnEventReceived(Event evt)
        {
            switch (evt.PayloadCase)
            {
                case Event.PayloadOneofCase.DomainBlacklisted:
                    {
                        var info = evt.DomainBlacklisted.Info;
                        // Both Torroren.Sdk and MibeRex.Common are imported and declare a type
                        // with this name, so each side of the mapping is written fully qualified.
                        var domainBlockInfo = _mapper.Map<Torroren.Sdk.InfoOnDomainBlacklisted, MibeRex.Common.InfoOnDomainBlacklisted>(info);

                        // Mapping runs before this log line, so if the mapper throws, the event is
                        // neither logged nor raised.
                        _logger?.LogDebug(
                            "[gRPC] Event: {eventName} | Payload: [Domain={domain}, ProcessId={id}, ProcessPath={path}]",
                            "DomainBlacklisted", evt.DomainBlacklisted.Info.Domain, evt.DomainBlacklisted.Info.ProcessId, evt.DomainBlacklisted.Info.ProcessPath);

                        // Raises the event through SafeEventInvoker rather than invoking
                        // OnDomainBlocked directly, passing the logger and the payload case name
                        // along with the mapped info.
                        SafeEventInvoker.SafeInvoke(_logger, OnDomainBlocked, this, domainBlockInfo, evt.PayloadCase.ToString());
                        break;
                    }
                case Event.PayloadOneofCase.FileDetected:
                    {
                        var info = evt.FileDetected.Info;
                        var fileDetectionInfo = _mapper.Map<Torroren.Sdk.InfoOnFileDetected, MibeRex.Common.InfoOnFileDetected>(info);
                        
                        _logger?.LogDebug(
                            "[gRPC] Event: {eventName} | Payload: [Url={url}, ProcessId={id}]",
                            "FileDetected", evt.FileDetected.Info.Url, evt.FileDetected.Info.ProcessId);

                        SafeEventInvoker.SafeInvoke(_logger, OnFileDetected, this, fileDetectionInfo, evt.PayloadCase.ToString());
                        break;
                    }
                case Event.PayloadOneofCase.WebContentCategoryMatch:
                    {
                        var info = evt.WebContentCategoryMatch.Info;
                        var mappedCategoryMatch = _mapper.Map<Torroren.Sdk.InfoOnWebContentCategoryMatch, MibeRex.Common.InfoOnWebContentCategoryMatch>(info);

                        _logger?.LogDebug(
                            "[gRPC] Event: {eventName} | Payload: [Url={url}]",
                            "WebContentCategoryMatch", evt.WebContentCategoryMatch.Info.Url);

                        SafeEventInvoker.SafeInvoke(_logger, OnWebContentCategoryMatch, this, mappedCategoryMatch, evt.PayloadCase.ToString());
                        break;
                    }
                case Event.PayloadOneofCase.InvalidCertificate:
                    {
                        var info = evt.InvalidCertificate.Info;
                        var mappedCertificateInfo = _mapper.Map<Torroren.Sdk.InfoOnInvalidCertificate, MibeRex.Common.InfoOnInvalidCertificate>(info);

                        _logger?.LogDebug(
                            "[gRPC] Event: {eventName} | Payload: [CertDomain={domain}]",
                            "InvalidCertificate", evt.InvalidCertificate.Info.CertificateDomain);

                        SafeEventInvoker.SafeInvoke(_logger, OnInvalidCertificate, this, mappedCertificateInfo, evt.PayloadCase.ToString());
                        break;
                    }
                case Event.PayloadOneofCase.StatusChanged:
                    {
                        // This case carries a status value directly instead of an Info message,
                        // unlike the other four.
                        Torroren.Sdk.ProtectionStatus status = evt.StatusChanged.Status;
                        var mappedStatus = _mapper.Map<Torroren.Sdk.ProtectionStatus, MibeRex.Common.ProtectionStatus>(status);

                        // The log shows the Torroren.Sdk status, the value before mapping.
                        _logger?.LogDebug(
                            "[gRPC] Event: {eventName} | Payload: [Status={status}]",
                            "StatusChanged", evt.StatusChanged.Status);

                        SafeEventInvoker.SafeInvoke(_logger, StatusChanged, this, mappedStatus, evt.PayloadCase.ToString());
                        break;
                    }
            }
        }

        #endregion
        #region Exception Handling

        private void LogAndThrowRpcException(RpcException rpcEx, string operation)
        {
            // Logs only the status code and detail, not the operation name. The error still
            // reaches the caller as an MibeRexException, never as an RpcException.
            _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}",
                rpcEx.StatusCode, rpcEx.Status.Detail);

            MibeRexException sdkEx;
            // The mapped exception comes back through the out parameter. The throw that follows is
            // what makes this method never return normally.
            GrpcExceptionHandler.Map(rpcEx, out sdkEx);
            throw sdkEx;
        }

        private void LogAndThrowException(Exception ex, string operation)
        {
            // Unlike the gRPC path, this log includes the operation text and the exception object,
            // so its stack trace is recorded.
            _logger?.LogError(ex, "Error trying to {operation}: {message}", operation, ex.Message);
            // Wraps any non-gRPC failure and keeps the original as the inner exception, so callers
            // only need to catch MibeRexException.
            throw new MibeRexException("Unexpected error: " + ex.Message, ex);
        }

        #endregion
        #region Disposes Resources
        /// <inheritdoc />
        public void Dispose()
        {
            // Standard dispose pattern: true marks a call from user code, so the managed cleanup
            // branch runs.
            Dispose(true);
            // The class declares no finalizer, so this does not change its own cleanup. It keeps
            // the pattern intact for derived classes that might add one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases resources and stops listening to client events.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Detaching stops further events from reaching this instance and drops the
                // client's reference to it, so the instance can be collected while the client
                // lives on.
                _avClient.EventReceived -= OnEventReceived;
            }

            // Set even when disposing is false, so every later call returns at once.
            _disposed = true;
        }
        #endregion
    }
}
