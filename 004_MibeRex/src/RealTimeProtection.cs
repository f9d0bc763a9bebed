/*
 * Wraps the real-time protection service of a gRPC antivirus client. Each public method or
 * property accessor first checks that the client's RealTimeProtection stub is set, which the error
 * text ties to Start(). It then sends one request (an Empty, a BooleanRequest, a StringListRequest
 * or an archive settings message), logs the request or reply at debug level, and returns any reply
 * value. Failures reach callers as mapped RpcException results or as MibeRexException wrappers. In
 * the other direction, the constructor subscribes to the client's EventReceived, and
 * OnEventReceived maps each recognised payload to a MibeRex.Common type and raises the matching
 * public event until Dispose detaches the handler.
 */
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using MibeRex.Mapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using Torroren.Sdk;
using Torroren.Sdk.Common;

namespace MibeRex
{
    /// <summary>
    /// Provides active real-time protection management, allowing users to monitor detected threats, toggle behavioral detection modules, enable/disable protection, check protection status, and receive remediation results.
    /// </summary>
    public class RealTimeProtection : IRealTimeProtection, IDisposable
    {
        /// <summary>
        /// Shared client: its RealTimeProtection stub is read on every call, and its EventReceived
        /// event is touched once in the constructor and once in Dispose.
        /// </summary>
        private readonly AVClient _avClient;
        /// <summary>
        /// Captured from the client once, at construction, and used only in OnEventReceived to turn
        /// SDK event payloads into MibeRex.Common types; a later change to _avClient.Mapper is not
        /// seen here.
        /// </summary>
        private readonly IDataMapper _mapper;
        /// <summary>
        /// May be null. The direct log calls all use ?., so a null logger only drops those entries.
        /// </summary>
        private readonly ILogger<RealTimeProtection> _logger;
        /// <summary>
        /// Set by Dispose(bool) so a repeated Dispose returns early instead of running the
        /// unsubscribe again.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Subscribing here means events can be raised on this instance from the moment it is
        /// constructed, before any call that needs Start(), and they keep arriving until Dispose
        /// removes the handler. A null client fails at the Mapper read with NullReferenceException.
        /// </summary>
        public RealTimeProtection(AVClient client, ILogger<RealTimeProtection> logger)
        {
            _avClient = client;
            _mapper = _avClient.Mapper;
            _logger = logger;
            _avClient.EventReceived += OnEventReceived;
        }

        /// <summary>
        /// Fires when the real-time protection service status state changes.
        /// </summary>
        public event EventHandler<MibeRex.Common.OnAccessScanState>? StatusChanged;

        /// <summary>
        /// Fires when a malware file is detected during scanning.
        /// </summary>
        public event EventHandler<MibeRex.Common.OnAccessMalwareFound>? OnMalwareDetected;
        
        /// <summary>
        /// Fires when a file access is blocked during real-time scanning.
        /// </summary>
        public event EventHandler<MibeRex.Common.OnAccessFileBlocked>? OnFileAccessBlocked;

        /// <summary>
        /// Fires when the remediation of a reported threat is finished.
        /// </summary>
        public event EventHandler<MibeRex.Common.RemediationItem>? RemediationFinished;

        /// <summary>
        /// Fires when a system restart is required to finish pending remediations.
        /// </summary>
        public event EventHandler? RebootNeeded;

        /// <summary>
        /// Fires when behavior analysis detects a suspicious system action.
        /// </summary>
        public event EventHandler<MibeRex.Common.OnAccessBehaviourDetect>? OnBehaviorDetection;
        
        /// <summary>
        /// Fires when the backend suggests launching a quick scan.
        /// </summary>
        public event EventHandler? QuickScanNeeded;
        
        /// <summary>
        /// Fires when the number of files scanned under real-time protection updates.
        /// </summary>
        public event EventHandler<ulong>? RealTimeScannedFileCountChanged;

        /// <summary>
        /// Every read and every write of this property is a separate remote call, and each can
        /// throw MibeRexException. Reading the property twice may return different values if the
        /// server state changes between the calls.
        /// </summary>
        public bool IsBehaviorDetectionsEnabled
        {
            get => GetIsBehaviorDetectionsEnabled();
            set => SetIsBehaviorDetectionsEnabled(value);
        }

        /// <summary>
        /// Like the property above, each access is a separate remote call, this time through
        /// GetIsUrlBackendScanEnabled or SetIsUrlBackendScanEnabled; no value is cached locally.
        /// </summary>
        public bool IsUrlBackendScanEnabled
        {
            get => GetIsUrlBackendScanEnabled();
            set => SetIsUrlBackendScanEnabled(value);
        }

        /// <summary>
        /// Each access is a remote call through GetIsProtectionBackendScanEnabled or
        /// SetIsProtectionBackendScanEnabled and can throw MibeRexException.
        /// </summary>
        public bool IsProtectionBackendScanEnabled
        {
            get => GetIsProtectionBackendScanEnabled();
            set => SetIsProtectionBackendScanEnabled(value);
        }

        /// <summary>
        /// Each access is a remote call through GetIsQuarantineEnabled or SetIsQuarantineEnabled;
        /// reading it right after setting it costs a second call.
        /// </summary>
        public bool IsQuarantineEnabled
        {
            get => GetIsQuarantineEnabled();
            set => SetIsQuarantineEnabled(value);
        }

        /// <summary>
        /// The getter builds a new ArchivesSettings on every read, filled only with
        /// IsArchiveScanEnabled, so changing the returned object changes nothing on the server. For
        /// example, var s = ArchiveSettings; s.IsArchiveScanEnabled = false; leaves the server as
        /// it was until ArchiveSettings = s sends it.
        /// </summary>
        public MibeRex.Common.ArchivesSettings ArchiveSettings
        {
            get => GetArchiveSettings();
            set => SetArchiveSettings(value);
        }
        
        /// <summary>
        /// Determines whether real-time protection is active.
        /// </summary>
        /// <returns><c>true</c> if real-time protection is active; otherwise, <c>false</c>.</returns>
        public bool IsProtectionEnabled()
        {
            // These are the same two readiness checks as in EnsureClientReady, written inline.
            // Both run before the try block, so their MibeRexException reaches the caller as is,
            // not wrapped as "Unexpected error".
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }

            if (_avClient.RealTimeProtection == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Empty();

            try
            {
                // The reply has a single Value field, and nothing else in it is read.
                var response = _avClient.RealTimeProtection.IsProtectionEnabled(request);
                
                // Logged only after the call returns, so a failing call leaves just the error
                // entry.
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [IsProtectionEnabled={enabled}]", nameof(IsProtectionEnabled), response.Value);

                return response.Value;
            }
            catch (RpcException ex)
            {
                // Server and transport errors arrive as RpcException. Map produces an exception
                // through its out parameter, and that exception is thrown in place of the
                // original. An exception thrown from one catch clause is not caught by a sibling
                // clause, so the catch (Exception) below never rewraps it.
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped in MibeRexException, with the original kept as the
                // inner exception. Callers see a single exception family from this class.
                _logger?.LogError(ex, "Error trying to retrieve protection enabled status of real time protection: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Disables real-time protection.
        /// </summary>
        public void DisableProtection()
        {
            // A null RealTimeProtection means the client was not started. That case throws before
            // any request is built.
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }

            if (_avClient.RealTimeProtection == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Empty();
            
            try
            {
                // In the command-style methods, the debug entry is written before the call, so it
                // appears even when the call then fails.
                _logger?.LogDebug("[gRPC] Command: {commandName}", nameof(DisableProtection));
                
                // The reply is not read. Success is signalled only by the absence of an exception.
                _avClient.RealTimeProtection.DisableProtection(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to disable real time protection: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Enables real-time protection.
        /// </summary>
        public void EnableProtection()
        {
            // Mirrors DisableProtection, with the same checks, the same logging order and the same
            // exception mapping.
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }

            if (_avClient.RealTimeProtection == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Empty();
            
            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}", nameof(EnableProtection));
                
                _avClient.RealTimeProtection.EnableProtection(new Empty());
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to enable real time protection: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Retrieves the list of default file extensions that the real-time scanner is configured to filter.
        /// </summary>
        /// <returns>List of default file extensions as strings.</returns>
        public IList<string> GetDefaultFilteredFileExtensions()
        {
            // The readiness check runs outside the try block, so its MibeRexException reaches the
            // caller unwrapped.
            EnsureClientReady();
            
            var request = new Empty();

            try
            {
                // The defaults are fetched from the server on every call; nothing is cached or
                // merged with the current filter list.
                var response = _avClient.RealTimeProtection.GetDefaultFilteredFileExtensions(request);
                
                // string.Join renders the values comma-separated, so a reply of ".exe" and ".dll"
                // is logged as Extensions=[.exe,.dll].
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Extensions=[{extensions}]]", nameof(GetDefaultFilteredFileExtensions), string.Join(",", response.Values));
                
                // ToList copies the repeated field into a new List, so the caller may change the
                // result without touching the response message. An empty reply gives an empty
                // list, not null.
                return response.Values.ToList();
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get default filtered file extensions: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Retrieves the file extensions that are currently filtered by the real-time scanner.
        /// </summary>
        /// <returns>List of filtered file extensions as strings.</returns>
        public IList<string> GetFilteredFileExtensions()
        {
            EnsureClientReady();
            
            var request = new Empty();

            try
            {
                // Same shape and copy behaviour as GetDefaultFilteredFileExtensions, but it reads
                // the list currently configured on the server rather than the defaults.
                var response = _avClient.RealTimeProtection.GetFilteredFileExtensions(request);
                
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Extensions=[{extensions}]]", nameof(GetFilteredFileExtensions), string.Join(",", response.Values));
                
                return response.Values.ToList();
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get filtered file extensions: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Configures the list of file extensions that the real-time scanner should filter.
        /// </summary>
        /// <param name="extensions">List of file extensions to filter.</param>
        public void SetFilteredFileExtensions(IList<string> extensions)
        {
            EnsureClientReady();
            
            // Items is a protobuf repeated field, and AddRange below appends the entries in the
            // caller's order.
            var request = new StringListRequest();
            // This call is outside the try block. A null list, or a null entry in it, throws
            // straight from the protobuf collection without being wrapped in MibeRexException. An
            // empty list is sent as an empty request.
            request.Items.AddRange(extensions);

            try
            {
                // The log is built from request.Items, so it shows exactly the entries that will
                // be sent.
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [Extensions=[{extensions}]]", nameof(SetFilteredFileExtensions), string.Join(",", request.Items));
                
                // The whole list goes in one request. Entries are not trimmed, lower-cased or
                // deduplicated here, so ".EXE", "exe" and a repeated ".exe" all reach the server
                // as given.
                _avClient.RealTimeProtection.SetFilteredFileExtensions(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to set filtered file extensions: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Checks whether behavior detection module is currently enabled.
        /// </summary>
        /// <returns><c>true</c> if behavior detection is enabled; otherwise, <c>false</c>.</returns>
        private bool GetIsBehaviorDetectionsEnabled()
        {
            EnsureClientReady();
            
            var request = new Empty();

            try
            {
                var response = _avClient.RealTimeProtection.GetBehaviorDetectionsEnabled(request);
                
                // The command name is a string literal, not nameof, so the log shows the remote
                // method name GetBehaviorDetectionsEnabled rather than this private wrapper's
                // name. The other private getters and setters below follow the same convention.
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [IsBehaviorDetectionsEnabled=[{enabled}]]", "GetBehaviorDetectionsEnabled", response.Value);
                
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get if behavior detection is enabled: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Enables or disables behavior detection.
        /// </summary>
        /// <param name="isEnabled"><c>true</c> to enable; <c>false</c> to disable.</param>
        private void SetIsBehaviorDetectionsEnabled(bool isEnabled)
        {
            EnsureClientReady();
            
            // The flag is the request's only field; true and false both go through this same call.
            var request = new BooleanRequest { Value = isEnabled };

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [IsBehaviorDetectionsEnabled=[{enabled}]]", "SetBehaviorDetectionsEnabled", request.Value);

                // Setting the value it already has still makes a call; no comparison with the
                // current state is made here.
                _avClient.RealTimeProtection.SetBehaviorDetectionsEnabled(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to set behavior detection is enabled: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Checks whether URL backend scanning is enabled.
        /// </summary>
        /// <returns><c>true</c> if URL backend scan is enabled; otherwise, <c>false</c>.</returns>
        private bool GetIsUrlBackendScanEnabled()
        {
            EnsureClientReady();
            
            var request = new Empty();

            try
            {
                // There is no fallback value. Any failure ends in an exception rather than a
                // returned false, so a false result is always the server's answer.
                var response = _avClient.RealTimeProtection.GetUrlBackendScanEnabled(request);
                
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [IsUrlBackendScanEnabled=[{enabled}]]", "GetUrlBackendScanEnabled", response.Value);
                
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get is url backend scan enabled: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Enables or disables URL backend scanning.
        /// </summary>
        /// <param name="isEnabled"><c>true</c> to enable; <c>false</c> to disable.</param>
        private void SetIsUrlBackendScanEnabled(bool isEnabled)
        {
            EnsureClientReady();
            
            var request = new BooleanRequest { Value = isEnabled };

            try
            {
                // Logged before the call, so this entry does not prove the server applied the
                // change.
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [IsUrlBackendScanEnabled=[{enabled}]]", "SetUrlBackendScanEnabled", request.Value);

                _avClient.RealTimeProtection.SetUrlBackendScanEnabled(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to set url backend scan is enabled: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Checks whether protection backend files scans are enabled.
        /// </summary>
        /// <returns><c>true</c> if protection backend scans are enabled; otherwise, <c>false</c>.</returns>
        private bool GetIsProtectionBackendScanEnabled()
        {
            EnsureClientReady();
            
            var request = new Empty();

            try
            {
                // Each read is a fresh round trip, so reading IsProtectionBackendScanEnabled in a
                // loop issues one call per iteration.
                var response = _avClient.RealTimeProtection.GetProtectionBackendScanEnabled(request);
                
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [IsProtectionBackendScanEnabled=[{enabled}]]", "GetProtectionBackendScanEnabled", response.Value);
                
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get is protection backend scan enabled: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Enables or disables protection backend file scanning.
        /// </summary>
        /// <param name="isEnabled"><c>true</c> to enable; <c>false</c> to disable.</param>
        private void SetIsProtectionBackendScanEnabled(bool isEnabled)
        {
            EnsureClientReady();
            
            var request = new BooleanRequest { Value = isEnabled };

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [IsProtectionBackendScanEnabled=[{enabled}]]", "SetProtectionBackendScanEnabled", request.Value);

                // If the call fails, nothing is retried or read back. The server flag keeps
                // whatever state the server left it in.
                _avClient.RealTimeProtection.SetProtectionBackendScanEnabled(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to set protection backend scan is enabled: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Checks whether quarantine is enabled.
        /// </summary>
        /// <returns><c>true</c> if quarantine is enabled; otherwise, <c>false</c>.</returns>
        private bool GetIsQuarantineEnabled()
        {
            EnsureClientReady();
            
            var request = new Empty();

            try
            {
                var response = _avClient.RealTimeProtection.GetQuarantineEnabled(request);
                
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [IsQuarantineEnabled=[{enabled}]]", "GetQuarantineEnabled", response.Value);
                
                // Returned straight to the IsQuarantineEnabled getter without conversion.
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get is quarantine enabled: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Enables or disables quarantine.
        /// </summary>
        /// <param name="isEnabled"><c>true</c> to enable; <c>false</c> to disable.</param>
        private void SetIsQuarantineEnabled(bool isEnabled)
        {
            EnsureClientReady();
            
            var request = new BooleanRequest { Value = isEnabled };

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [IsQuarantineEnabled=[{enabled}]]", "SetQuarantineEnabled", request.Value);

                // No confirmation value comes back. Reading IsQuarantineEnabled afterwards checks
                // the result but costs another call.
                _avClient.RealTimeProtection.SetQuarantineEnabled(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to set quarantine is enabled: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Retrieves current settings of archive scanning.
        /// </summary>
        /// <returns>Current archive settings.</returns>
        private MibeRex.Common.ArchivesSettings GetArchiveSettings()
        {
            EnsureClientReady();
            
            var request = new Empty();

            try
            {
                var response = _avClient.RealTimeProtection.GetArchiveSettings(request);
                
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [IsArchiveScanEnabled=[{enabled}]]", nameof(GetArchiveSettings), response.IsArchiveScanEnabled);
                
                // The conversion is written by hand rather than through _mapper. Only
                // IsArchiveScanEnabled is copied into the MibeRex.Common type, and any other field
                // of the reply is left out.
                return new MibeRex.Common.ArchivesSettings { IsArchiveScanEnabled = response.IsArchiveScanEnabled };
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get archive settings: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Updates compressed archive scanning configurations.
        /// </summary>
        /// <param name="settings">Archive settings to apply.</param>
        private void SetArchiveSettings(MibeRex.Common.ArchivesSettings settings)
        {
            EnsureClientReady();
            
            // settings is read outside the try block, so a null argument throws
            // NullReferenceException without the MibeRexException wrapper. Only
            // IsArchiveScanEnabled is copied into the SDK message.
            var request = new Torroren.Sdk.ArchivesSettings { IsArchiveScanEnabled = settings.IsArchiveScanEnabled };

            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [IsArchiveScanEnabled=[{enabled}]]", nameof(SetArchiveSettings), request.IsArchiveScanEnabled);

                _avClient.RealTimeProtection.SetArchiveSettings(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var err);
                throw err;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to set archive settings: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Verifies if the AVClient and its services are initialized and started.
        /// </summary>
        private void EnsureClientReady()
        {
            // The order of the two checks matters, because the second one reads through _avClient.
            // The first catches a missing client, and the second catches a client whose
            // RealTimeProtection stub is not yet set.
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }

            if (_avClient.RealTimeProtection == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }
        }

        /// <summary>
        /// Handles server-sent events and raises the matching public events when state changes, malware is found in real-time, or remediations finish.
        /// </summary>
        private void OnEventReceived(Torroren.Sdk.Event evt)
        {
            // Each listed case reads its payload, maps it where a MibeRex.Common type exists, logs
            // it and raises exactly one event. There is no default branch, so any other payload
            // case leaves the switch with no effect.
            switch (evt.PayloadCase)
            {
                case Torroren.Sdk.Event.PayloadOneofCase.RealtimeProtectionStatusChanged:
                    var status = evt.RealtimeProtectionStatusChanged.Status;
                    // Mapping runs before the log and before the event is raised. An exception
                    // from the mapper ends the handler without raising StatusChanged and
                    // propagates to whatever raised EventReceived.
                    var scanState = _mapper.Map<Torroren.Sdk.OnAccessScanState, MibeRex.Common.OnAccessScanState>(status);
                    
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Status={status}]", nameof(Torroren.Sdk.Event.RealtimeProtectionStatusChanged), evt.RealtimeProtectionStatusChanged.Status);

                    // SafeInvoke receives the logger, the handler (which may be null when nobody
                    // subscribed), this as sender, the mapped payload and the case name from
                    // PayloadCase.ToString(), here "RealtimeProtectionStatusChanged".
                    SafeEventInvoker.SafeInvoke(_logger, StatusChanged, this, scanState, evt.PayloadCase.ToString());
                    break;

                case Torroren.Sdk.Event.PayloadOneofCase.MalwareDetected:
                    var detectedMalware = evt.MalwareDetected.ScanItem;
                    // The SDK ScanItem is mapped to OnAccessMalwareFound, but the log below reads
                    // FilePath and MalwareName from the raw SDK item, not from the mapped result.
                    var malwareResult = _mapper.Map<Torroren.Sdk.OnAccessMalwareFound, MibeRex.Common.OnAccessMalwareFound>(detectedMalware);
                    
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [FilePath={path}, MalwareName={malware}]", nameof(Torroren.Sdk.Event.MalwareDetected), evt.MalwareDetected.ScanItem.FilePath, evt.MalwareDetected.ScanItem.MalwareName);

                    SafeEventInvoker.SafeInvoke(_logger, OnMalwareDetected, this, malwareResult, evt.PayloadCase.ToString());
                    break;
                
                case Torroren.Sdk.Event.PayloadOneofCase.FileAccessBlocked:
                    var accessItem = evt.FileAccessBlocked.AccessItem;
                    // Pid, ProcessName and FilePath are logged from the SDK item, and then the
                    // mapped OnAccessFileBlocked is handed to subscribers.
                    var accessResult = _mapper.Map<Torroren.Sdk.OnAccessFileBlocked, MibeRex.Common.OnAccessFileBlocked>(accessItem);
                    
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Pid={pid}, ProcessName={name}, FilePath={path}]", nameof(Torroren.Sdk.Event.FileAccessBlocked), evt.FileAccessBlocked.AccessItem.Pid, evt.FileAccessBlocked.AccessItem.ProcessName, evt.FileAccessBlocked.AccessItem.FilePath);

                    SafeEventInvoker.SafeInvoke(_logger, OnFileAccessBlocked, this, accessResult, evt.PayloadCase.ToString());
                    break;
                
                case Torroren.Sdk.Event.PayloadOneofCase.RealtimeRemediationFinished:
                    var remediationItem = evt.RealtimeRemediationFinished.RemediationItem;
                    // The log lists eight fields of the SDK RemediationItem, including
                    // RebootNeeded. That flag reaches subscribers only inside the mapped item and
                    // does not raise the RebootNeeded event, which has its own payload case below.
                    var remediationItemResult = _mapper.Map<Torroren.Sdk.RemediationItem, MibeRex.Common.RemediationItem>(remediationItem);
                    
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [FilePath={path}, MalwareName={malware}, QuarantineGroupId={group}, IsGeneric={generic}, Success={success}, RebootNeeded={reboot}, IsRestartOfRemediationAfterRebootNeeded={restart}, ConfigWasChanged={config}]", nameof(Torroren.Sdk.Event.RealtimeRemediationFinished), evt.RealtimeRemediationFinished.RemediationItem.FilePath, evt.RealtimeRemediationFinished.RemediationItem.MalwareName, evt.RealtimeRemediationFinished.RemediationItem.QuarantineGroupId, evt.RealtimeRemediationFinished.RemediationItem.IsGeneric, evt.RealtimeRemediationFinished.RemediationItem.Success, evt.RealtimeRemediationFinished.RemediationItem.RebootNeeded, evt.RealtimeRemediationFinished.RemediationItem.IsRestartOfRemediationAfterRebootNeeded, evt.RealtimeRemediationFinished.RemediationItem.ConfigWasChanged);

                    SafeEventInvoker.SafeInvoke(_logger, RemediationFinished, this, remediationItemResult, evt.PayloadCase.ToString());
                    break;
                
                case Torroren.Sdk.Event.PayloadOneofCase.RebootNeeded:
                    _logger?.LogDebug("[gRPC] Event: {eventName}]", nameof(Torroren.Sdk.Event.RebootNeeded));

                    // This overload takes no payload object, matching the plain EventHandler type
                    // of RebootNeeded.
                    SafeEventInvoker.SafeInvoke(_logger, RebootNeeded, this, evt.PayloadCase.ToString());
                    break;
                
                case Torroren.Sdk.Event.PayloadOneofCase.BehaviorDetection:
                    var onAccessBehaviourDetect = evt.BehaviorDetection.Detection;
                    // Mapped to OnAccessBehaviourDetect. Pid, ProcessName, FilePath and
                    // OnBehaviourAction are logged from the SDK detection before the event is
                    // raised.
                    var behaviorDetectEvent = _mapper.Map<Torroren.Sdk.OnAccessBehaviourDetect, MibeRex.Common.OnAccessBehaviourDetect>(onAccessBehaviourDetect);
                    
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Pid={pid}, ProcessName={name}, FilePath={path}, OnBehaviourAction={action}]", nameof(Torroren.Sdk.Event.BehaviorDetection), evt.BehaviorDetection.Detection.Pid, evt.BehaviorDetection.Detection.ProcessName, evt.BehaviorDetection.Detection.FilePath, evt.BehaviorDetection.Detection.OnBehaviourAction);

                    SafeEventInvoker.SafeInvoke(_logger, OnBehaviorDetection, this, behaviorDetectEvent, evt.PayloadCase.ToString());
                    break;
                
                case Torroren.Sdk.Event.PayloadOneofCase.QuickScanNeeded:
                    _logger?.LogDebug("[gRPC] Event: {eventName}]", nameof(Torroren.Sdk.Event.QuickScanNeeded));

                    // As with RebootNeeded, no data is read from the payload; only the arrival of
                    // the case is signalled.
                    SafeEventInvoker.SafeInvoke(_logger, QuickScanNeeded, this, evt.PayloadCase.ToString());
                    break;
                
                case Torroren.Sdk.Event.PayloadOneofCase.RealtimeScannedfileCount:
                    // The count is passed on unmapped as the event argument. It is the value
                    // reported by the server, and no difference from earlier counts is computed
                    // here.
                    var fileCount = evt.RealtimeScannedfileCount.Count;
                    
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Count={count}]", nameof(Torroren.Sdk.Event.RealtimeScannedfileCount), evt.RealtimeScannedfileCount.Count);

                    SafeEventInvoker.SafeInvoke(_logger, RealTimeScannedFileCountChanged, this, fileCount, evt.PayloadCase.ToString());
                    break;
            }
        }

        /// <summary>
        /// Disposes the managed resources and detaches from the client's event stream.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) detaches the event handler. The class declares no finalizer of its
            // own, and SuppressFinalize keeps the runtime from calling one for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the event subscription is released; the client itself is neither disposed nor
        /// stopped here. When disposing is false, as on a finalizer path in a derived class, the
        /// client is not touched, since other managed objects may already be finalized then.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                // From here on, OnEventReceived is not called for events the client raises
                // afterwards, so this instance's public events stop firing.
                _avClient.EventReceived -= OnEventReceived;
            }

            _disposed = true;
        }
    }
}
