/*
 * Reads, adds and removes scan-excluded paths and processes through the scan-exclusion gRPC stub
 * of a shared AVClient. It also relays server-pushed exclusion changes to subscribers as mapped
 * ExclusionInfo objects. Each public operation first calls EnsureClientReady, then builds a
 * request and sends it through AVClient.ScanExclusions. An RpcException is logged and rethrown as
 * the exception GrpcExceptionHandler.Map produces; any other failure is wrapped in
 * MibeRexException. The constructor subscribes to the client's EventReceived and Dispose
 * unsubscribes, so the client's event keeps this instance reachable until it is disposed.
 */
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using MibeRex.Mapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using Torroren.Sdk.Common;

namespace MibeRex;

public class ScanExclusions : IScanExclusions, IDisposable
{
    /// <summary>
    /// Raised once for each server event whose payload case is ExclusionUpdated, carrying the
    /// payload after it has been mapped to ExclusionInfo.
    /// </summary>
    public event EventHandler<ExclusionInfo>? ExclusionUpdated;
    private readonly AVClient _avClient;
    private readonly IDataMapper _mapper;
    private readonly ILogger<ScanExclusions> _logger;
    /// <summary>
    /// Set by the first Dispose call so that later calls return without detaching the handler a
    /// second time.
    /// </summary>
    private bool _disposed;

    // Commands that modify exclusions (Add/Remove) use an increased timeout
    // to avoid DeadlineExceeded errors, while preserving the
    // default timeout for fetches.
    private static readonly TimeSpan IncreasedCommandTimeout = TimeSpan.FromSeconds(25);

    /// <summary>
    /// The mapper comes from the client, so events are mapped with the client's own mapping setup.
    /// The subscription starts here, so ExclusionUpdated can fire before any operation is called.
    /// </summary>
    public ScanExclusions(AVClient client, ILogger<ScanExclusions> logger)
    {
        _avClient = client;
        _mapper = _avClient.Mapper;
        _logger = logger;

        _avClient.EventReceived += OnEventReceived;
    }

    /// <summary>
    /// Every AVClient event arrives here, and all payload cases other than ExclusionUpdated are
    /// ignored. The raw server payload is what gets logged, while subscribers receive the mapped
    /// copy; the payload case name goes to SafeInvoke as the event label.
    /// </summary>
    private void OnEventReceived(Torroren.Sdk.Event evt)
    {
        if (evt.PayloadCase == Torroren.Sdk.Event.PayloadOneofCase.ExclusionUpdated)
        {
            var serverPayload = evt.ExclusionUpdated;
            var mappedPayload = _mapper.Map<Torroren.Sdk.EventExclusionUpdated, ExclusionInfo>(serverPayload);
            _logger?.LogDebug(
                "[gRPC] Event: {eventName} | Payload: [Action={action}, Type={type}, Result={result}, Value={value}]",
                nameof(ExclusionUpdated),
                serverPayload.Action,
                serverPayload.Type,
                serverPayload.Result,
                serverPayload.Value);
            MibeRex.Helpers.SafeEventInvoker.SafeInvoke(
                    _logger, ExclusionUpdated, this, mappedPayload, evt.PayloadCase.ToString());
        }
    }

        /// <summary>
        /// Every public operation calls this first, so an unstarted client fails with an
        /// MibeRexException before any request is built. A null ScanExclusions stub on the client is
        /// taken to mean Start() has not run.
        /// </summary>
        private void EnsureClientReady()
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.ScanExclusions == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
        }

        /// <summary>
        /// Uses the stub's default deadline, unlike the add and remove calls.
        /// </summary>
        public IList<string> GetExcludedPaths()
        {
            EnsureClientReady();

            var empty = new Empty();

            try
            {
                var response = _avClient.ScanExclusions!.GetExcludedPaths(empty);
                _logger?.LogDebug(
                        "[gRPC] Command: {commandName} | Response payload: [ExcludedPaths=[{paths}]]",
                        nameof(GetExcludedPaths),
                        response != null ? string.Join(",", response.Values) : string.Empty);
                // The spread copies response.Values into a new list, so callers never hold the
                // protobuf field itself. A null response yields an empty list, not null. For
                // example, Values ["C:\\a", "C:\\b"] is logged as "C:\\a,C:\\b" and returned as a
                // two-item list.
                return response != null ? [.. response.Values ] : [];
            }
            catch (RpcException ex)
            {
                // This catch must come before the general one because RpcException derives from
                // Exception. An exception thrown from inside this block is not caught by the
                // sibling catch, so the mapped exception leaves the method unwrapped.
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var avEx);
                throw avEx!;
            }
            catch (Exception ex)
            {
                // Reached for any non-gRPC failure, including errors thrown while building the log
                // message after a successful call.
                _logger?.LogError(ex, "Error trying to retrieve excluded paths: {message}", ex.Message);
                // Any other failure is wrapped, so callers only need to catch MibeRexException; the
                // original is kept as InnerException.
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void AddExcludedPath(string path)
        {
            EnsureClientReady();

            var request = new FilePathRequest { Path = path };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request payload: [Path={path}]",
                    nameof(AddExcludedPath),
                    request.Path);
                // The deadline is computed just before the call and in UTC, as Grpc.Core requires
                // for deadlines. For example, a call made at 12:00:00 UTC must finish by 12:00:25
                // or it fails with DeadlineExceeded.
                var deadline = DateTime.UtcNow.Add(IncreasedCommandTimeout);
                // The call returns nothing to the caller, so success means only that no exception
                // was raised. Any resulting change is reported separately through ExclusionUpdated
                // if the server sends it.
                _avClient.ScanExclusions!.AddExcludedPath(request, deadline: deadline);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var avEx);
                throw avEx!;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to add excluded path: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void RemoveExcludedPath(string path)
        {
            EnsureClientReady();

            var request = new FilePathRequest { Path = path };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request payload: [Path={path}]",
                    nameof(RemoveExcludedPath),
                    request.Path);
                // This uses the same 25-second deadline as the add operations, measured from just
                // before the call.
                var deadline = DateTime.UtcNow.Add(IncreasedCommandTimeout);
                _avClient.ScanExclusions!.RemoveExcludedPath(request, deadline: deadline);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var avEx);
                throw avEx!;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to remove excluded path: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Mirrors GetExcludedPaths but queries the process list, and also returns an empty list
        /// when the response is null.
        /// </summary>
        public IList<string> GetExcludedProcesses()
        {
            EnsureClientReady();

            var empty = new Empty();

            try
            {
                var response = _avClient.ScanExclusions!.GetExcludedProcesses(empty);
                _logger?.LogDebug(
                        "[gRPC] Command: {commandName} | Response payload: [ExcludedProcesses=[{processes}]]",
                        nameof(GetExcludedProcesses),
                        response != null ? string.Join(",", response.Values) : string.Empty);
                return response != null ? [.. response.Values ] : [];
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var avEx);
                throw avEx!;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to retrieve excluded processes: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void AddExcludedProcess(string process)
        {
            EnsureClientReady();

            // The process name goes in the Path field of the same FilePathRequest message used for
            // paths. Which list it targets is decided only by the stub method called.
            var request = new FilePathRequest { Path = process };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request payload: [Path={path}]",
                    nameof(AddExcludedProcess),
                    request.Path);
                var deadline = DateTime.UtcNow.Add(IncreasedCommandTimeout);
                _avClient.ScanExclusions!.AddExcludedProcess(request, deadline: deadline);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var avEx);
                throw avEx!;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to add excluded process: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        public void RemoveExcludedProcess(string process)
        {
            EnsureClientReady();

            var request = new FilePathRequest { Path = process };

            try
            {
                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request payload: [Path={path}]",
                    nameof(RemoveExcludedProcess),
                    request.Path);
                var deadline = DateTime.UtcNow.Add(IncreasedCommandTimeout);
                // The deadline is passed by name, so the other call options keep the stub's
                // defaults.
                _avClient.ScanExclusions!.RemoveExcludedProcess(request, deadline: deadline);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var avEx);
                throw avEx!;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to remove excluded process: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        #region Dispose

        /// <summary>
        /// Follows the standard dispose pattern; suppressing finalization tells the runtime no
        /// finalizer work remains.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing=true path detaches the event handler. The operations do not check
        /// _disposed, so after Dispose they still reach the client, but ExclusionUpdated is no
        /// longer raised.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _avClient.EventReceived -= OnEventReceived;
            }

            _disposed = true;
        }

        #endregion

    }
