/*
 * Adapts the client's on-demand scan gRPC service into this library's own types and events.
 * Incoming SDK events arrive through the client's EventReceived event. OnEventReceived switches on
 * the payload kind, maps the payload with the client's mapper where needed, logs the raw SDK
 * values, and re-raises the result through SafeEventInvoker on one of this class's events.
 * Commands first check the client, then build a request, log it and make a blocking call on the
 * OnDemandScan stub. Construction subscribes to the client, commands need the client started, and
 * Dispose unsubscribes.
 */
using MibeRex.Common;
using MibeRex.Mapper;
using Microsoft.Extensions.Logging;
using Google.Protobuf.WellKnownTypes;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;

namespace MibeRex
{
    /// <summary>
    /// Wraps the client's on-demand scan service. Each command checks that the client has been
    /// started, logs the request at Debug level, and converts failures into MibeRexException or the
    /// SDK exception chosen for the gRPC status. Dispose must be called to detach from the client's
    /// events.
    /// </summary>
    public class OnDemandScanner : IOnDemandScanner, IDisposable
    {
        /// <summary>
        /// Supplies both the OnDemandScan stub and the event stream. The stub is read on every
        /// command, so whether the client is started is checked at call time, not at construction.
        /// </summary>
        private readonly AVClient _avClient;
        /// <summary>
        /// Read from the client once, in the constructor, and used by every mapping in this class,
        /// both for events and for commands.
        /// </summary>
        private readonly IDataMapper _mapper;
        /// <summary>
        /// Every log call goes through ?., so a null logger only silences logging in this class. It
        /// is still handed to SafeEventInvoker as is.
        /// </summary>
        private readonly ILogger<OnDemandScanner> _logger;
        /// <summary>
        /// The handler attached here holds a reference to this instance, so the client keeps it
        /// reachable and keeps forwarding events until Dispose detaches it.
        /// </summary>
        public OnDemandScanner(AVClient client, ILogger<OnDemandScanner> logger)
        {
            _avClient = client;
            _mapper = _avClient.Mapper;
            _logger = logger;

            // Subscribe to SDK events
            _avClient.EventReceived += OnEventReceived;
        }

        /// <summary>
        /// Five of these events carry values converted by the mapper (status, malware, remediation,
        /// summary, file item). The three ulong events and the string event carry the SDK value
        /// unchanged.
        /// </summary>
        public event EventHandler<ScanStatus>? StatusChanged;
        /// <summary>
        /// Raised for the TotalFilesCalculated payload. TotalFilesCalculationCompleted below is a
        /// separate event for a separate payload, although both carry a Count.
        /// </summary>
        public event EventHandler<ulong>? TotalAmountOfFilesToBeScannedCalculated;
        public event EventHandler<string>? CurrentScannedFileChanged;
        public event EventHandler<MalwareItem>? MalwareFound;
        public event EventHandler<RemediationItem>? RemediationFinished;
        public event EventHandler<ScanSummary>? ScanSessionFinished;
        public event EventHandler<FileItem>? FileScanFinished;
        public event EventHandler<ulong>? ScanProgressCountChanged;
        public event EventHandler<ulong>? TotalFilesCalculationCompleted;

        /// <summary>
        /// Each read of this property makes a blocking gRPC call and builds a fresh object. Callers
        /// that need the values more than once should keep the result. It throws MibeRexException
        /// when the client has not been started.
        /// </summary>
        public ScanSettings DefaultSettings => GetDefaultSettings();

        /// <summary>
        /// Payload kinds without a case here fall through the switch and are dropped without
        /// logging. There is no try block, so an exception from the mapper or from building a log
        /// entry propagates back into the client's EventReceived invocation, and the matching event
        /// is not raised.
        /// </summary>
        private void OnEventReceived(Torroren.Sdk.Event evt)
        {
            // PayloadCase names the oneof field that is set. Each case reads only its own field,
            // because the other message-typed oneof fields are null in the protobuf C# API.
            switch (evt.PayloadCase)
            {
                case Torroren.Sdk.Event.PayloadOneofCase.ScanStatusChanged:
                    var sdkStatus = evt.ScanStatusChanged.Status;
                    // Mapping comes before logging, so a status that fails to map produces neither
                    // the log entry nor the StatusChanged event.
                    var status = _mapper.Map<Torroren.Sdk.ScanStatus, ScanStatus>(sdkStatus);
                    // Logs the SDK status value, not the mapped one, so the log shows the wire
                    // enum name.
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Status={status}]", nameof(Torroren.Sdk.Event.ScanStatusChanged), evt.ScanStatusChanged.Status);
                    // The payload kind's name is passed as the last argument, so SafeEventInvoker
                    // can label the dispatch with the SDK event that caused it.
                    SafeEventInvoker.SafeInvoke(_logger, StatusChanged, this, status, evt.PayloadCase.ToString());
                    break;
                case Torroren.Sdk.Event.PayloadOneofCase.TotalFilesCalculated:
                    // The count is forwarded as the raw ulong, with no mapping step.
                    var total = evt.TotalFilesCalculated.Count;
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Count={count}]", nameof(Torroren.Sdk.Event.TotalFilesCalculated), evt.TotalFilesCalculated.Count);
                    SafeEventInvoker.SafeInvoke(_logger, TotalAmountOfFilesToBeScannedCalculated, this, total, evt.PayloadCase.ToString());
                    break;
                case Torroren.Sdk.Event.PayloadOneofCase.CurrentScannedFileChanged:
                    // The file path string is forwarded exactly as received. No normalisation
                    // happens here.
                    var path = evt.CurrentScannedFileChanged.FilePath;
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [FilePath={path}]", nameof(Torroren.Sdk.Event.CurrentScannedFileChanged), evt.CurrentScannedFileChanged.FilePath);
                    SafeEventInvoker.SafeInvoke(_logger, CurrentScannedFileChanged, this, path, evt.PayloadCase.ToString());
                    break;
                case Torroren.Sdk.Event.PayloadOneofCase.MalwareFound:
                    // The SDK item is mapped as a whole, but only its path and malware name appear
                    // in the debug log.
                    var sdkMalwareItem = evt.MalwareFound.MalwareItem;
                    var malware = _mapper.Map<Torroren.Sdk.MalwareItem, MalwareItem>(sdkMalwareItem);
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [FilePath={path}, MalwareName={malware}]", nameof(Torroren.Sdk.Event.MalwareFound), evt.MalwareFound.MalwareItem.FilePath, evt.MalwareFound.MalwareItem.MalwareName);
                    SafeEventInvoker.SafeInvoke(_logger, MalwareFound, this, malware, evt.PayloadCase.ToString());
                    break;
                case Torroren.Sdk.Event.PayloadOneofCase.RemediationFinished:
                    var sdkRemediationItem = evt.RemediationFinished.RemediationItem;
                    // The mapped remediation item is what subscribers receive. The long log line
                    // below reads the same fields straight from the SDK item.
                    var remedition = _mapper.Map<Torroren.Sdk.RemediationItem, RemediationItem>(sdkRemediationItem);
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [FilePath={path}, MalwareName={malware}, QuarantineGroupId={group}, IsGeneric={generic}, Success={success}, RebootNeeded={reboot}, IsRestartOfRemediationAfterRebootNeeded={restart}, ConfigWasChanged={config}]", nameof(Torroren.Sdk.Event.RemediationFinished), evt.RemediationFinished.RemediationItem.FilePath, evt.RemediationFinished.RemediationItem.MalwareName, evt.RemediationFinished.RemediationItem.QuarantineGroupId, evt.RemediationFinished.RemediationItem.IsGeneric, evt.RemediationFinished.RemediationItem.Success, evt.RemediationFinished.RemediationItem.RebootNeeded, evt.RemediationFinished.RemediationItem.IsRestartOfRemediationAfterRebootNeeded, evt.RemediationFinished.RemediationItem.ConfigWasChanged);
                    SafeEventInvoker.SafeInvoke(_logger, RemediationFinished, this, remedition, evt.PayloadCase.ToString());
                    break;
                case Torroren.Sdk.Event.PayloadOneofCase.ScanSessionFinished:
                    // The SDK names this payload ScanStatistic. It is mapped into the library's
                    // ScanSummary before subscribers see it.
                    var sdkScanSummary = evt.ScanSessionFinished.ScanStatistic;
                    var summary = _mapper.Map<Torroren.Sdk.ScanSummary, ScanSummary>(sdkScanSummary);
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [TotalAmountOfFilesToBeScanned={totalCount}, ScannedFilesCount={scannedCount}, CleanFilesCount={cleanedCount}, DetectedFilesCount={detectedCount}, ExcludedFolderCount={excludedFolderCount}, ExcludedFilesCount={excludedFileCount}, ScanErrorFilesCount={errorCount}, RepairedEngineFilesCount={repairCount}, RemediationSuccessCount={remediationSuccessCount}, RemediationFailedCount={remediationFailCount}, IsRebootNeeded={reboot}, EndScanStatus={status}]", nameof(Torroren.Sdk.Event.ScanSessionFinished), evt.ScanSessionFinished.ScanStatistic.TotalAmountOfFilesToBeScanned, evt.ScanSessionFinished.ScanStatistic.ScannedFilesCount, evt.ScanSessionFinished.ScanStatistic.CleanFilesCount, evt.ScanSessionFinished.ScanStatistic.DetectedFilesCount, evt.ScanSessionFinished.ScanStatistic.ExcludedFolderCount, evt.ScanSessionFinished.ScanStatistic.ExcludedFilesCount, evt.ScanSessionFinished.ScanStatistic.ScanErrorFilesCount, evt.ScanSessionFinished.ScanStatistic.RepairedEngineFilesCount, evt.ScanSessionFinished.ScanStatistic.RemediationSuccessCount, evt.ScanSessionFinished.ScanStatistic.RemediationFailedCount, evt.ScanSessionFinished.ScanStatistic.IsRebootNeeded, evt.ScanSessionFinished.ScanStatistic.EndScanStatus);
                    SafeEventInvoker.SafeInvoke(_logger, ScanSessionFinished, this, summary, evt.PayloadCase.ToString());
                    break;
                case Torroren.Sdk.Event.PayloadOneofCase.FileScanFinished:
                    // Each finished file becomes one FileScanFinished event, carrying the mapped
                    // item with its scan result.
                    var sdkFileItem = evt.FileScanFinished.FileItem;
                    var file = _mapper.Map<Torroren.Sdk.FileItem, FileItem>(sdkFileItem);
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [FilePath={path}, ScanResult={result}]", nameof(Torroren.Sdk.Event.FileScanFinished), evt.FileScanFinished.FileItem.FilePath, evt.FileScanFinished.FileItem.ScanResult);
                    SafeEventInvoker.SafeInvoke(_logger, FileScanFinished, this, file, evt.PayloadCase.ToString());
                    break;
                case Torroren.Sdk.Event.PayloadOneofCase.OndemandScanprogressCount:
                    // The progress value is a raw ulong count from the SDK payload, forwarded as
                    // is.
                    var progress = evt.OndemandScanprogressCount.Count;
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Count={count}]", nameof(Torroren.Sdk.Event.OndemandScanprogressCount), evt.OndemandScanprogressCount.Count);
                    SafeEventInvoker.SafeInvoke(_logger, ScanProgressCountChanged, this, progress, evt.PayloadCase.ToString());
                    break;
                case Torroren.Sdk.Event.PayloadOneofCase.TotalFilesCalculationCompleted:
                    // Carries its own Count, taken from the completion payload rather than from
                    // the earlier TotalFilesCalculated event.
                    var completed = evt.TotalFilesCalculationCompleted.Count;
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Count={count}]", nameof(Torroren.Sdk.Event.TotalFilesCalculationCompleted), evt.TotalFilesCalculationCompleted.Count);
                    SafeEventInvoker.SafeInvoke(_logger, TotalFilesCalculationCompleted, this, completed, evt.PayloadCase.ToString());
                    break;
            }
        }

        /// <summary>
        /// Paths and templates are sent as given, with no filtering or de-duplication; an empty
        /// list adds nothing to the request. A null paths, predefinedScans or scanConfiguration
        /// throws inside the try and reaches the caller as MibeRexException, not as
        /// ArgumentNullException.
        /// </summary>
        public void StartCustomized(IList<ScanTemplates> predefinedScans, IList<string> paths, ScanSettings scanConfiguration)
        {
            // These two checks run before the try block, so their MibeRexExceptions reach the
            // caller directly and are not logged. The first message covers a missing client
            // reference, the second a client whose stub is absent.
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            // A null OnDemandScan stub is treated as a client that has not been started yet.
            if (_avClient.OnDemandScan == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            // Every failure inside this block becomes one of two exception kinds: the SDK
            // exception chosen for an RpcException, or MibeRexException for anything else.
            try
            {
                // The request starts empty. Paths, templates and settings are added in order, and
                // nothing is sent until every part has been built.
                var request = new Torroren.Sdk.Ondemandscan.StartCustomizedScanRequest();

                // Paths
                request.Paths.AddRange(paths);

                // Predefined scans
                var scans = predefinedScans
                    .Select(it => _mapper.Map<Common.ScanTemplates, Torroren.Sdk.ScanTemplates>(it));
                // Select is lazy, so each template is mapped only when AddRange enumerates it. A
                // mapper failure therefore surfaces here, inside the try, and is wrapped as
                // MibeRexException by the general catch.
                request.PredefinedScans.AddRange(scans);

                // Scan configuration
                request.ScanConfiguration = _mapper.Map<ScanSettings, Torroren.Sdk.ScanSettings>(scanConfiguration);

                // Excluded archive types
                var archives = scanConfiguration.ExcludedArchiveTypes
                    .Select(x => _mapper.Map<ArchiveTypes, Torroren.Sdk.ArchiveTypes>(x))
                    .ToList();
                // ToList converts every archive type before anything is appended, so one failing
                // element leaves the request's list untouched when the exception is thrown. The
                // converted entries are appended to the list on the settings the mapper produced.
                request.ScanConfiguration.ExcludedArchiveTypes.AddRange(archives);

                // The log reads the finished request, so it shows the SDK values after mapping.
                // Joining the repeated fields with commas turns them into one readable string, for
                // example two paths become one comma-separated value.
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request payload: [Paths=[{paths}], PredefinedScans=[{templates}], ScanSettings=[IsProtectionBackendScanEnabled={protectionBackend}, IsEngineRepairEnabled={repair}, DeleteInfectedFile={delete}, QuarantineInfectedFileBeforeDeletion={quarantine}, IsUrlBackendScanEnabled={urlBackend}, IsArchiveScanEnabled={archive}, EnableCpuThrottling={cpuThrottling}, ArchiveMaxSize={size}, ArchiveTotalMaxSize={totalSize}, ArchiveMaxRecursion={recursion}, ArchiveMaxRatio={ratio}, ArchiveMaxCount={count}, FileScanPolicy={policy}, ArchiveScanOption={option}, ExcludedArchiveTypes=[{excludedTypes}]]]",
                    nameof(_avClient.OnDemandScan.StartCustomizedScan),
                    string.Join(",", request.Paths),
                    string.Join(",", request.PredefinedScans),
                    request.ScanConfiguration.IsProtectionBackendScanEnabled,
                    request.ScanConfiguration.IsEngineRepairEnabled,
                    request.ScanConfiguration.DeleteInfectedFile,
                    request.ScanConfiguration.QuarantineInfectedFileBeforeDeletion,
                    request.ScanConfiguration.IsUrlBackendScanEnabled,
                    request.ScanConfiguration.IsArchiveScanEnabled,
                    request.ScanConfiguration.EnableCpuThrottling,
                    request.ScanConfiguration.ArchiveMaxSize,
                    request.ScanConfiguration.ArchiveTotalMaxSize,
                    request.ScanConfiguration.ArchiveMaxRecursion,
                    request.ScanConfiguration.ArchiveMaxRatio,
                    request.ScanConfiguration.ArchiveMaxCount,
                    request.ScanConfiguration.FileScanPolicy,
                    request.ScanConfiguration.ArchiveScanOption,
                    string.Join(",", request.ScanConfiguration.ExcludedArchiveTypes)
                );

                // This is a blocking unary call on the stub. It returns no response value, and a
                // server error surfaces here as an RpcException.
                _avClient.OnDemandScan.StartCustomizedScan(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                // Status code and detail are logged here, before translation, because the thrown
                // SDK exception may not carry the raw gRPC status.
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode, ex.Status.Detail);
                // Map hands back the SDK exception through its out parameter. Throwing it from
                // this catch clause is not caught by the sibling catch (Exception) below, so it
                // reaches the caller unwrapped.
                GrpcExceptionHandler.Map(ex, out var sdkEx);
                throw sdkEx;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to retrieve pause scan: {message}", ex.Message);
                // The original exception is kept as InnerException, and its message is repeated
                // after the "Unexpected error: " prefix.
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void StopScan()
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.OnDemandScan == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            // Empty is the protobuf well-known empty message, since these control calls take no
            // arguments. It is built before the try because constructing it needs no error
            // handling.
            var request = new Empty();
            try
            {
                // Logged before the call, so a stop attempt appears in the log even if the call
                // then fails.
                _logger?.LogDebug("[gRPC] Command: {commandName}", nameof(_avClient.OnDemandScan.StopScan));
                _avClient.OnDemandScan.StopScan(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var sdkEx);
                // The SDK exception is rethrown as a new throw, so its stack trace starts here
                // rather than inside GrpcExceptionHandler.
                throw sdkEx;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to retrieve stop scan: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void ResumeScan()
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.OnDemandScan == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();
            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}", nameof(_avClient.OnDemandScan.ResumeScan));
                // Resume carries no payload and returns nothing used here. Its effect is seen
                // later through StatusChanged or GetScannerStatus.
                _avClient.OnDemandScan.ResumeScan(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var sdkEx);
                throw sdkEx;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to retrieve resume scan: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void PauseScan()
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.OnDemandScan == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();
            try
            {
                _logger?.LogDebug("[gRPC] Command: {commandName}", nameof(_avClient.OnDemandScan.PauseScan));
                // Same shape as Stop and Resume: an empty request, a debug log entry, then a
                // blocking call whose response is discarded.
                _avClient.OnDemandScan.PauseScan(request);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var sdkEx);
                throw sdkEx;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to retrieve pause scan: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Unlike the control commands, this one returns data. The response is mapped into the
        /// library's ScannerStatus before it is returned.
        /// </summary>
        public ScannerStatus GetScannerStatus()
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.OnDemandScan == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();
            try
            {
                // No request log comes first. The only debug entry for this command is written
                // after the response arrives.
                var response = _avClient.OnDemandScan.GetScannerStatus(request);
                // Mapping comes before the log line, so a mapper failure skips the log entry and
                // is wrapped as MibeRexException. The log reads the raw response values, not the
                // mapped ones.
                var status = _mapper.Map<Torroren.Sdk.ScannerStatus, ScannerStatus>(response);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [ScanStatus={status}, TotalFileCountCalculated={totalCount}, IsTotalFilesCalculationCompleted={isCalcCompleted}, TotalScannedFileCount={totalScanned}, TotalThreatsDetected={totalDetected}, ScanProgress={progress}, Paths=[{paths}]]",
                    nameof(_avClient.OnDemandScan.GetScannerStatus),
                    response.ScanStatus,
                    response.TotalFileCountCalculated,
                    response.IsTotalFilesCalculationCompleted,
                    response.TotalScannedFileCount,
                    response.TotalThreatsDetected,
                    response.ScanProgress,
                    string.Join(",", response.Paths));

                // The mapped status is returned only after the debug entry is written, so an
                // exception while logging also turns into MibeRexException.
                return status;
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var sdkEx);
                throw sdkEx;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to retrieve scanner status: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Backs the DefaultSettings property. Each read goes through here, so each read makes one
        /// call and builds a new object.
        /// </summary>
        private ScanSettings GetDefaultSettings()
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.OnDemandScan == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            var request = new Empty();
            try
            {
                // The SDK settings are logged before mapping, so the log still records what the
                // service sent even if mapping later fails.
                var scanSettings = _avClient.OnDemandScan.GetDefaultSettings(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [IsProtectionBackendScanEnabled={protectionBackend}, IsEngineRepairEnabled={repair}, DeleteInfectedFile={delete}, QuarantineInfectedFileBeforeDeletion={quarantine}, EnableCpuThrottling={cpuThrottling}IsUrlBackendScanEnabled={urlBackend}, IsArchiveScanEnabled={archive}, ArchiveMaxSize={size}, ArchiveTotalMaxSize={totalSize}, ArchiveMaxRecursion={recursion}, ArchiveMaxRatio={ratio}, ArchiveMaxCount={count}, FileScanPolicy={policy}, ArchiveScanOption={option}, ExcludedArchiveTypes=[{excludedTypes}]]",
                    nameof(_avClient.OnDemandScan.GetDefaultSettings),
                    scanSettings.IsProtectionBackendScanEnabled,
                    scanSettings.IsEngineRepairEnabled,
                    scanSettings.DeleteInfectedFile,
                    scanSettings.QuarantineInfectedFileBeforeDeletion,
                    scanSettings.EnableCpuThrottling,
                    scanSettings.IsUrlBackendScanEnabled,
                    scanSettings.IsArchiveScanEnabled,
                    scanSettings.ArchiveMaxSize,
                    scanSettings.ArchiveTotalMaxSize,
                    scanSettings.ArchiveMaxRecursion,
                    scanSettings.ArchiveMaxRatio,
                    scanSettings.ArchiveMaxCount,
                    scanSettings.FileScanPolicy,
                    scanSettings.ArchiveScanOption,
                    string.Join(",", scanSettings.ExcludedArchiveTypes));

                // The whole settings message is mapped first. Its archive list is then rebuilt
                // below from the SDK values.
                var settings = _mapper.Map<Torroren.Sdk.ScanSettings, ScanSettings>(scanSettings);

                // Each SDK archive type goes through the element-level map, so an empty SDK list
                // gives an empty list on the result, not null.
                var archives = scanSettings.ExcludedArchiveTypes
                    .Select(x => _mapper.Map<Torroren.Sdk.ArchiveTypes, ArchiveTypes>(x))
                    .ToList();
                // Assigning a new list replaces whatever ExcludedArchiveTypes the whole-object map
                // produced. For example, SDK entries A and B give a result list holding exactly
                // the two mapped values.
                settings.ExcludedArchiveTypes = new List<ArchiveTypes>(archives);

                return settings;
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var sdkEx);
                // Callers reading DefaultSettings therefore see the translated SDK exception, or
                // MibeRexException, thrown from a property getter.
                throw sdkEx;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to retrieve default scan configuration: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Standard dispose pattern. SuppressFinalize is harmless, since this class declares no
        /// finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Safe to call more than once, because the flag returns early on later calls. When
        /// disposing is false, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Detaches the handler added in the constructor. After this, client events no
                // longer reach this instance or its subscribers.
                _avClient.EventReceived -= OnEventReceived;
            }

            // Set even when disposing is false, so a later Dispose(true) returns early without
            // detaching.
            _disposed = true;
        }

        /// <summary>
        /// Read only by Dispose(bool). The command methods do not check it, so after Dispose they
        /// still call the service even though no events are forwarded.
        /// </summary>
        private bool _disposed;
    }
}
