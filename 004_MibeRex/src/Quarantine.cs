/*
 * Wraps an antivirus client's quarantine service for callers, turning each command (delete, list,
 * restore, restore to a path, migrate) into a blocking gRPC call and re-raising the client's
 * quarantine events as mapped .NET events. Each command first checks that the client exists and
 * has been started, which shows as a non-null Quarantine stub, and then sends its request. gRPC
 * failures are logged and replaced by whatever GrpcExceptionHandler maps them to, and any other
 * failure becomes an MibeRexException. Event handling starts in the constructor and stops only
 * when Dispose removes the subscription.
 */
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using MibeRex.Mapper;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using Torroren.Sdk;
using Torroren.Sdk.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static Torroren.Sdk.Event;
using QuarantineItem = MibeRex.Common.QuarantineItem;

namespace MibeRex
{
    /// <summary>
    /// Holds no quarantine state of its own: every list comes fresh from the service, and events
    /// only pass through after being mapped.
    /// </summary>
    public class Quarantine : IQuarantine, IDisposable
    {
        /// <summary>
        /// Deadline for delete and the two restore commands. GetItems uses its own 40 seconds, and
        /// MigrateQuarantinedItem sends no deadline at all.
        /// </summary>
        private static readonly TimeSpan IncreasedCommandTimeout = TimeSpan.FromSeconds(25);
        private readonly AVClient _avClient;
        private readonly IDataMapper _mapper;
        private readonly ILogger<Quarantine> _logger;
        /// <summary>
        /// Makes a second Dispose call a no-op, so the handler is removed only once.
        /// </summary>
        private bool _disposed;

        public Quarantine(AVClient client, ILogger<Quarantine> logger)
        {
            _avClient = client;
            // The client's mapper is captured once here, and both event payloads and GetItems
            // results go through it.
            _mapper = _avClient.Mapper;
            _logger = logger;

            // While this subscription stands, the client keeps a reference to this instance, so an
            // undisposed Quarantine stays alive and keeps receiving events for as long as the
            // client does.
            _avClient.EventReceived += OnEventReceived;
        }

        public event EventHandler<QuarantineItem>? OnItemAdded;
        public event EventHandler<ulong>? OnItemRemoved;
        public event EventHandler<MigrationQuarantineItem>? QuarantineMigrationCompleted;

        /// <summary>
        /// Dispatches on the protobuf oneof case. Payload cases without a matching branch fall
        /// through the switch and are ignored.
        /// </summary>
        private void OnEventReceived(Event evt)
        {
            switch (evt.PayloadCase)
            {
                case PayloadOneofCase.QuarantineItemAdded:

                    var quarantineItemPayload = evt.QuarantineItemAdded.Item;
                    // The SDK item is mapped before it is logged. This call is not inside a try
                    // block, so a mapping exception leaves this handler before OnItemAdded is
                    // raised.
                    var quarantineItem = _mapper.Map<Torroren.Sdk.QuarantineItem, QuarantineItem>(quarantineItemPayload);

                    _logger?.LogDebug(
                        "[gRPC] Event: {eventName} | Payload: [Index={index}, DetectionSource={source}, OriginalPath={origPath}, QuarantinfileName={quaName}, Malware={malware}, Os={os}, EngineVersion={engVersion}, DeltaVersion={deltaVersion}, Time={time}, Md5={md5}]",
                        "QuarantineItemAdded",
                        evt.QuarantineItemAdded.Item.Index,
                        evt.QuarantineItemAdded.Item.DetectionSource,
                        evt.QuarantineItemAdded.Item.OriginalPath,
                        evt.QuarantineItemAdded.Item.QuarantinfileName,
                        evt.QuarantineItemAdded.Item.Malware,
                        evt.QuarantineItemAdded.Item.Os,
                        evt.QuarantineItemAdded.Item.EngineVersion,
                        evt.QuarantineItemAdded.Item.DeltaVersion,
                        evt.QuarantineItemAdded.Item.Time,
                        evt.QuarantineItemAdded.Item.Md5
                    );

                    // The last argument is the enum name of the case, for example
                    // "QuarantineItemAdded", and is passed to the invoker as a label.
                    SafeEventInvoker.SafeInvoke(_logger, OnItemAdded, this, quarantineItem, evt.PayloadCase.ToString());
                    break;

                case PayloadOneofCase.QuarantineItemRemoved:
                    // A removal carries only the item's index, so nothing is mapped and
                    // subscribers receive the raw ulong.
                    var quarantineItemIndex = evt.QuarantineItemRemoved.Index;

                    _logger?.LogDebug(
                        "[gRPC] Event: {eventName} | Payload: [Index={index}]",
                        "QuarantineItemRemoved",
                        evt.QuarantineItemRemoved.Index
                    );

                    SafeEventInvoker.SafeInvoke(_logger, OnItemRemoved, this, quarantineItemIndex, evt.PayloadCase.ToString());
                    break;

                case PayloadOneofCase.QuarantineMigrationCompleted:

                    var migrateQuarantinePayload = evt.QuarantineMigrationCompleted.MigrationResponse;
                    // The migration response is mapped to MigrationQuarantineItem before it is
                    // logged and raised, just as added items are.
                    var migrateQuarantine = _mapper.Map<Torroren.Sdk.MigrateQuarantineResponse, MigrationQuarantineItem>(migrateQuarantinePayload);

                    _logger?.LogDebug(
                        "[gRPC] Event: {eventName} | Payload: [QuarantinedFilePath={quaPath}, OriginalFilePath={origPath}, Status={status}]",
                        "QuarantineMigrationCompleted",
                        evt.QuarantineMigrationCompleted.MigrationResponse.QuarantinedFilePath,
                        evt.QuarantineMigrationCompleted.MigrationResponse.OriginalFilePath,
                        evt.QuarantineMigrationCompleted.MigrationResponse.Status
                    );

                    SafeEventInvoker.SafeInvoke(_logger, QuarantineMigrationCompleted, this, migrateQuarantine, evt.PayloadCase.ToString());
                    break;
            }

        }

        /// <summary>
        /// Asks the service to delete the item at the given index. Nothing is returned; success is
        /// the absence of an exception.
        /// </summary>
        public void DeleteFromQuarantine(ulong index)
        {
            // Both checks run before any request is built, so a missing or unstarted client fails
            // with an MibeRexException rather than a NullReferenceException.
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.Quarantine == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            // This request is built before the try block, unlike the restore and migrate requests,
            // which are built inside it.
            var req = new Torroren.Sdk.Quarantine.DeletionRequest { Index = index };

            try
            {
                _logger?.LogDebug(
                "[gRPC] Command: {commandName} | Request payload: [Index={index}]",
                "DeleteFromQuarantine",
                req.Index
                );

                // gRPC takes an absolute UTC deadline, so the 25 seconds count from now. If they
                // run out, gRPC throws an RpcException with DeadlineExceeded, which the first
                // catch handles.
                var deadline = DateTime.UtcNow.Add(IncreasedCommandTimeout);
                // Passes no headers and the default cancellation token, so this thread blocks
                // until the reply arrives or the deadline passes.
                _avClient.Quarantine.DeleteFromQuarantine(req, null, deadline, default);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError(
                    "[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode,
                    ex.Status.Detail
                );
                // Map returns its result through the out parameter, and that result replaces the
                // RpcException for callers.
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                // Only exceptions from the try block arrive here. An exception thrown inside the
                // RpcException catch above is not caught by this sibling clause, so it is never
                // wrapped a second time.
                _logger?.LogError(ex, "Error trying to delete a quarantine item: {message}", ex.Message);
                // Prefixes the original message and keeps the original as the inner exception.
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns every quarantined item the service reports, each mapped to the common
        /// QuarantineItem type, as a new list.
        /// </summary>
        public IList<QuarantineItem> GetItems()
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.Quarantine == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            // The list call carries no parameters, so the protobuf Empty message serves as its
            // request.
            var req = new Empty();

            try
            {
                // A longer allowance than the other commands: 40 seconds measured from this
                // moment.
                var deadline = DateTime.UtcNow.AddSeconds(40);
                var res = _avClient.Quarantine.GetQuarantineItems(req, null, deadline, default);

                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Response payload: [ItemCount={response}]",
                    "GetQuarantineItems",
                    res.Items.Count
                );

                // ToList runs the mapping inside the try block, so a mapping failure is reported
                // as an MibeRexException.
                return res.Items
                    .Select(it => _mapper.Map<Torroren.Sdk.QuarantineItem, QuarantineItem>(it))
                    .ToList();
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError(
                    "[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode,
                    ex.Status.Detail
                );
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to retrieve quarantine items: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Restores the item at the given index to where it came from. By default the service is
        /// also asked to add it to the exclusion list.
        /// </summary>
        public void RestoreFromQuarantine(ulong index, bool addToExclusionList = true)
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.Quarantine == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            try
            {
                // Built inside the try block, so a failure while constructing the request is
                // wrapped as an MibeRexException.
                var req = new Torroren.Sdk.Quarantine.RestoreRequest
                {
                    Index = index,
                    AddToExclusion = addToExclusionList
                };

                _logger?.LogDebug(
                "[gRPC] Command: {commandName} | Request payload: [Index={index}, AddToExclusion={exclusion}]]",
                "RestoreFromQuarantine",
                req.Index,
                req.AddToExclusion
                );

                var deadline = DateTime.UtcNow.Add(IncreasedCommandTimeout);
                _avClient.Quarantine.RestoreFromQuarantine(req, null, deadline, default);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError(
                    "[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode,
                    ex.Status.Detail
                );
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to restore a quarantine item: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Like RestoreFromQuarantine, but the item is sent to destinationPath instead of its
        /// original location.
        /// </summary>
        public void RestoreFromQuarantineToPath(ulong index, string destinationPath, bool addToExclusionList = true)
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.Quarantine == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            try
            {
                // Generated protobuf string setters throw ArgumentNullException on null, so a null
                // destinationPath fails here and reaches the caller as an "Unexpected error"
                // MibeRexException, before any call is sent.
                var req = new Torroren.Sdk.Quarantine.RestoreLocationRequest
                {
                    Index = index,
                    DestinationPath = destinationPath,
                    AddToExclusion = addToExclusionList
                };

                // The logged command name is the RPC's name, RestoreLocationFromQuarantine, not
                // this method's name.
                _logger?.LogDebug(
                "[gRPC] Command: {commandName} | Request payload: [Index={index}, DestinationPath={path}, AddToExclusion={exclusion}]",
                "RestoreLocationFromQuarantine",
                req.Index,
                req.DestinationPath,
                req.AddToExclusion
                );

                var deadline = DateTime.UtcNow.Add(IncreasedCommandTimeout);
                _avClient.Quarantine.RestoreLocationFromQuarantine(req, null, deadline, default);
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError(
                    "[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode,
                    ex.Status.Detail
                );
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to restore a quarantine item to path: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Registers a file that is already quarantined with the service and returns the service's
        /// success flag. Null string arguments fail while the request is being built, as in
        /// RestoreFromQuarantineToPath.
        /// </summary>
        public bool MigrateQuarantinedItem(string quarantinedPath, string originalPath, string malware, DateTime timestamp, ulong detectionSource)
        {
            if (_avClient == null)
                throw new MibeRexException("AVClient has not been initialized.");

            if (_avClient.Quarantine == null)
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");

            try
            {
                var req = new Torroren.Sdk.Quarantine.MigrateQuarantine
                {
                    QuarantinedFilePath = quarantinedPath,
                    OriginalFilePath = originalPath,
                    MalwareName = malware,
                    DatetimeUtc = timestamp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    DetectionSource = detectionSource
                };

                // The third argument is null, so this call has no deadline, unlike every other
                // command here.
                var resp = _avClient.Quarantine.MigrateQuarantinedItem(req, null, null, default);

                _logger?.LogDebug(
                    "[gRPC] Command: {commandName} | Request payload: [QuarantinedFilePath={quaPath}, OriginalFilePath={origPath}, MalwareName={malware}, DatetimeUtc={time}, DetectionSource={source}] | Response payload: [Success={value}]",
                    "MigrateQuarantinedItem",
                    req.QuarantinedFilePath,
                    req.OriginalFilePath,
                    req.MalwareName,
                    req.DatetimeUtc,
                    req.DetectionSource,
                    resp.Value
                );

                // Value is the single field of the bool wrapper the RPC returns.
                return resp.Value;
            }
            catch (Grpc.Core.RpcException ex)
            {
                _logger?.LogError(
                    "[gRPC] Error: Code={code}, Detail={detail}",
                    ex.StatusCode,
                    ex.Status.Detail
                );

                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to migrate quarantined file: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Standard dispose pattern. The class declares no finalizer, so the only way in is through
        /// this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // Removing the handler is the only cleanup, and it runs only on the disposing path.
            if (disposing) _avClient.EventReceived -= OnEventReceived;

            _disposed = true;
        }
    }

}
