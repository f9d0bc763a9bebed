using MibeRex.Mapper;
using MibeRex.Common;
using Microsoft.Extensions.Logging;
using Torroren.Sdk;
using Grpc.Core;
using Torroren.Sdk.Avenginecontrol;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using Google.Protobuf.WellKnownTypes;
using UpdateStatus = MibeRex.Common.UpdateStatus;
using UpdateResult = MibeRex.Common.UpdateResult;
using AutoUpdateStatus = MibeRex.Common.AutoUpdateStatus;
using ClientAppInfo = MibeRex.Common.ClientAppInfo;

namespace MibeRex
{
    /// <summary>
    /// Main SDK class for controlling the antivirus engine.
    /// Provides methods for updates, version queries, and engine management.
    /// </summary>
    public class AvEngineControl : IAvEngineControl, IDisposable
    {
        #region Private fields
        private readonly AVClient _avClient;
        private readonly IDataMapper _mapper;
        private readonly ILogger<AvEngineControl> _logger;

        /// <summary>
        /// This flag is read by the event handler and set by Dispose, and the two can run on
        /// different threads.
        /// </summary>
        private bool _disposed = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AvEngineControl"/> class.
        /// </summary>
        /// <param name="client">The authenticated AVClient instance.</param>
        /// <param name="logger">The logger instance.</param>
        public AvEngineControl(AVClient client, ILogger<AvEngineControl> logger)
        {
            this._avClient = client;
            // The client must not be null here, because its Mapper is read at once; the null
            // checks in the other methods come after this point.
            this._mapper = _avClient.Mapper;
            this._logger = logger;

            // Suscribe the event received in the AVClient class.
            this._avClient.EventReceived += OnEventReceived;
        }
        #endregion

        #region Public events

        /// <summary>
        /// Event triggered when the antivirus update status changes.
        /// </summary>
        public event EventHandler<UpdateStatus>? StatusChanged;

        /// <summary>
        /// Event triggered when the antivirus update finishes..
        /// </summary>
        public event EventHandler<UpdateResult>? UpdateFinished;

        /// <summary>
        /// Event triggered when the antivirus update ends or stops with error..
        /// </summary>
        public event EventHandler? UpdateError;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the current malware database version.
        /// </summary>
        public string MalwareDbVersion => GetVersion(nameof(MalwareDbVersion));

        /// <summary>
        /// Gets the current engine version.
        /// </summary>
        public string Version => GetVersion(nameof(Version));

        /// <summary>
        /// Gets the current product version.
        /// </summary>
        public string ProductVersion => GetVersion(nameof(ProductVersion));

        /// <summary>
        /// Gets the current engine drivers version.
        /// </summary>
        public string DriversVersion => GetVersion(nameof(DriversVersion));

        /// <summary>
        /// Gets the timestamp of the last delta update download.
        /// </summary>
        public DateTime DeltaPublishDate => GetTimestamp(nameof(DeltaPublishDate));

        /// <summary>
        /// Gets the timestamp of the last live update download.
        /// </summary>
        public DateTime LiveUpdateDate => GetTimestamp(nameof(LiveUpdateDate));
        #endregion

        #region Public methods

        /// <summary>
        /// Sets the SDK client application identity.
        /// </summary>
        /// <param name="clientName">The name of the client application (e.g., "MyMonitorApp").</param>
        /// <param name="clientVersion">The version of the client application (e.g., "4.2.1").</param>
        public void SetClientApp(string clientName, string clientVersion)
        {
            // The state checks sit outside the try block, so their MibeRexException reaches the
            // caller as it is and is not wrapped again as "Unexpected error".
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            try
            {
                var request = new Torroren.Sdk.Avenginecontrol.ClientAppInfo
                {
                    ClientName = clientName ?? string.Empty,
                    ClientVersion = clientVersion ?? string.Empty
                };
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [ClientName={name}, ClientVersion={version}]", nameof(SetClientApp), request.ClientName, request.ClientVersion);
                
                _avClient.AvEngineControl.SetClientApp(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error setting client app identity: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Retrieves the current SDK client application identity.
        /// </summary>
        /// <returns>A <see cref="ClientAppInfo"/> containing the client name and version.</returns>
        public ClientAppInfo GetClientApp()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            // Calls that take no input still send a protobuf Empty message, as the remote method
            // signatures require.
            var request = new Google.Protobuf.WellKnownTypes.Empty();
            try
            {
                var response = _avClient.AvEngineControl.GetClientApp(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [ClientName={name}, ClientVersion={version}]", nameof(GetClientApp), response.ClientName, response.ClientVersion);
                
                return new ClientAppInfo
                {
                    ClientName = response.ClientName,
                    ClientVersion = response.ClientVersion
                };
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error getting client app identity: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Checks if an antivirus update process is currently running.
        /// </summary>
        /// <returns>
        /// <c>true</c> if an update is currently in progress;
        /// <c>false</c> otherwise.
        /// </returns>
        public bool IsUpdateRunning()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Google.Protobuf.WellKnownTypes.Empty();
            try
            {
                // The answer is only a snapshot. An update can start or finish right after it, for
                // example through the auto update schedule.
                var response = _avClient.AvEngineControl.IsUpdateRunning(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [UpdateRunning={running}]", nameof(IsUpdateRunning), response.Value);
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to check if the update is running: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Attempts to start an asynchronous update immediately.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the update process was successfully started (and was not already running);
        /// <c>false</c> if an update was already running.
        /// </returns>
        public bool StartUpdate()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Google.Protobuf.WellKnownTypes.Empty();
            try
            {
                // False means an update was already running, not that the call failed. Failures
                // arrive as exceptions.
                var response = _avClient.AvEngineControl.StartUpdate(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Success={success}]", nameof(StartUpdate), response.Value);
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to start the update: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Attempts to stop a running asynchronous update.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the update process was successfully stopped (or was not running);
        /// <c>false</c> otherwise.
        /// </returns>
        public bool StopUpdate()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Google.Protobuf.WellKnownTypes.Empty();
            try
            {
                // The engine also returns true when no update was running, so true does not prove
                // that an update was stopped.
                var response = _avClient.AvEngineControl.StopUpdate(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Success={success}]", nameof(StopUpdate), response.Value);
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to stop the update: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Enables automatic updates in the background.
        /// </summary>
        /// <returns>
        /// <c>true</c> if automatic updates were successfully enabled;
        /// <c>false</c> otherwise.
        /// </returns>
        public bool EnableAutoUpdate(int updateInterval)
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            // The interval is sent in minutes exactly as given. This method does not check the
            // range; zero or negative values are left for the engine to accept or reject.
            var request = new EnableAutoUpdateRequest { IntervalMinutes = updateInterval };
            try
            {
                var response = _avClient.AvEngineControl.EnableAutoUpdate(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [IntervalMinutes={interval}] | Response payload: [Enabled={enabled}]", nameof(EnableAutoUpdate), request.IntervalMinutes, response.Value);
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to enable auto update: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Disables automatic updates in the background.
        /// </summary>
        /// <returns>
        /// <c>true</c> if automatic updates were successfully disabled;
        /// <c>false</c> otherwise.
        /// </returns>
        public bool DisableAutoUpdate()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Google.Protobuf.WellKnownTypes.Empty();
            try
            {
                var response = _avClient.AvEngineControl.DisableAutoUpdate(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Disabled={disabled}]", nameof(DisableAutoUpdate), response.Value);
                return response.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to disable auto update: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Gets the current configuration and scheduling state of the background auto update mechanism.
        /// </summary>
        /// <returns>
        /// An <see cref="AutoUpdateStatus"/> structure containing the enabled state and the scheduled interval in minutes.
        /// </returns>
        public AutoUpdateStatus GetAutoUpdateStatus()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Google.Protobuf.WellKnownTypes.Empty();
            try
            {
                var response = _avClient.AvEngineControl.GetAutoUpdateStatus(request);
                // If the response has no Status message, reading its fields throws here, and the
                // general catch reports it as an unexpected MibeRexException.
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Status=[IsEnabled={enabled}, IntervalMinutes={interval}]]", nameof(GetAutoUpdateStatus), response.Status.IsEnabled, response.Status.IntervalMinutes);
                // The protocol type and the SDK type share the name AutoUpdateStatus, so both are
                // written with full names to keep them apart.
                return _mapper.Map<Torroren.Sdk.AutoUpdateStatus, AutoUpdateStatus>(response.Status);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get auto update status: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Gets the error code of the last antivirus update process.
        /// Returns 0 if update status is pending, running, or completed successfully.
        /// </summary>
        /// <returns>The error code of the last update operation.</returns>
        public int GetLastUpdateErrorCode()
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            var request = new Google.Protobuf.WellKnownTypes.Empty();
            try
            {
                // A result of 0 means the last update is pending, running or finished without
                // error. Only a nonzero value reports a failure.
                var response = _avClient.AvEngineControl.GetLastUpdateErrorCode(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [ErrorCode={errCode}]", nameof(GetLastUpdateErrorCode), response.ErrorCode);
                return response.ErrorCode;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get last update error code: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// Handler of the event received from AVClient to trigger the corresponding
        /// action in the AVEngineControl class.
        /// </summary>
        /// <param name="evt">Event received from AVClient.</param>
        private void OnEventReceived(Event evt)
        {
            // An event raised by the client around the time of disposal can still arrive after
            // unsubscribing. Checking the flag drops it, so no handler runs on a disposed
            // instance.
            if (_disposed)
            {
                return;
            }

            // Payload cases not listed here fall through the switch without logging or raising
            // anything.
            switch (evt.PayloadCase)
            {
                case Event.PayloadOneofCase.UpdateStatusChanged:
                    var protoStatus = evt.UpdateStatusChanged.Status;
                    var status = _mapper.Map<Torroren.Sdk.UpdateStatusMsg, UpdateStatus>(protoStatus);
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Status=[CurrentStep={step}, TotalSteps={total}]]", nameof(evt.UpdateStatusChanged), evt.UpdateStatusChanged.Status.CurrentStep, evt.UpdateStatusChanged.Status.TotalSteps);
                    // The payload case name is passed as a label for the invocation, so it matches
                    // the event kind the engine sent.
                    SafeEventInvoker.SafeInvoke<UpdateStatus>(_logger, StatusChanged, this, status, evt.PayloadCase.ToString());
                    break;
                case Event.PayloadOneofCase.UpdateFinished:
                    var protoResult = evt.UpdateFinished.Result;
                    var result = _mapper.Map<Torroren.Sdk.UpdateResult, UpdateResult>(protoResult);
                    _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Result={result}]", nameof(evt.UpdateFinished), evt.UpdateFinished.Result);
                    SafeEventInvoker.SafeInvoke<UpdateResult>(_logger, UpdateFinished, this, result, evt.PayloadCase.ToString());
                    break;
                case Event.PayloadOneofCase.UpdateError:
                    _logger?.LogDebug("[gRPC] Event: {eventName}", nameof(evt.UpdateError));
                    // UpdateError carries no data to the subscribers; they only learn that the
                    // error happened and can call GetLastUpdateErrorCode for details.
                    SafeEventInvoker.SafeInvoke(_logger, UpdateError, this, evt.PayloadCase.ToString());
                    break;
            }
        }

        /// <summary>
        /// Queries the antivirus engine for a native version string.
        /// </summary>
        /// <param name="methodName">The name of the version query operation to execute (e.g., "Version").</param>
        /// <returns>A string containing the version reported by the engine.</returns>
        /// <exception cref="MibeRexException">Thrown if the client or engine has not been initialized.</exception>
        private string GetVersion(string methodName)
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            try
            {
                string result = string.Empty;
                var request = new Google.Protobuf.WellKnownTypes.Empty();
                // Each case is keyed by nameof on the matching property, so renaming a property
                // keeps it tied to its remote call. A name that matches no case makes no call and
                // returns an empty string.
                switch (methodName)
                {
                    case nameof(MalwareDbVersion):
                        result = _avClient.AvEngineControl.GetMalwareDbVersion(request).Version;
                        _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Version={version}]", nameof(_avClient.AvEngineControl.GetMalwareDbVersion), result);
                        break;
                    case nameof(Version):
                        result = _avClient.AvEngineControl.GetVersion(request).Version;
                        _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Version={version}]", nameof(AvEngineControl.GetVersion), result);
                        break;
                    case nameof(ProductVersion):
                        result = _avClient.AvEngineControl.GetProductVersion(request).Version;
                        _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Version={version}]", nameof(_avClient.AvEngineControl.GetProductVersion), result);
                        break;
                    case nameof(DriversVersion):
                        result = _avClient.AvEngineControl.GetDriversVersion(request).Version;
                        _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [Version={version}]", nameof(_avClient.AvEngineControl.GetDriversVersion), result);
                        break;
                }

                return result;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get version for {methodName}: {message}", methodName, ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Queries the antivirus engine for a datetime setting.
        /// </summary>
        /// <param name="methodName">The name of the datetime query operation to execute (e.g., "LiveUpdateDate").</param>
        /// <returns>A datetime object containing the timestamp result reported by the engine.</returns>
        /// <exception cref="MibeRexException">Thrown if the client or engine has not been initialized, or if the result cannot be parsed as a <see cref="DateTime"/>.</exception>
        private DateTime GetTimestamp(string methodName)
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            try
            {
                string result = string.Empty;
                var request = new Google.Protobuf.WellKnownTypes.Empty();
                // Only LiveUpdateDate and DeltaPublishDate are handled. Any other name leaves the
                // result empty and reaches the parse failure below.
                switch (methodName)
                {
                    case nameof(LiveUpdateDate):
                        var lastLiveUpdateDateResult = _avClient.AvEngineControl.GetLastLiveUpdateDate(request);
                        result = lastLiveUpdateDateResult.DateTime;
                        _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [DateTime={time}]", nameof(_avClient.AvEngineControl.GetLastLiveUpdateDate), lastLiveUpdateDateResult.DateTime);
                        break;
                    case nameof(DeltaPublishDate):
                        var publishDateResult = _avClient.AvEngineControl.GetPublishDate(request);
                        result = publishDateResult.DateTime;
                        _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [DateTime={time}]", nameof(_avClient.AvEngineControl.GetPublishDate), publishDateResult.DateTime);
                        break;
                }

                // Parsing uses the current culture, so the same engine string can parse
                // differently, or fail, on machines with different regional settings.
                if (DateTime.TryParse(result, out DateTime date))
                {
                    return date;
                }
                else
                {
                    _logger?.LogError("Error trying to parse datetime: {time}", result);
                    // This exception is raised inside the try block, so the general catch below
                    // logs it a second time and rethrows it wrapped with the "Unexpected error: "
                    // prefix. An unmatched methodName ends up here, because an empty string never
                    // parses.
                    throw new MibeRexException("Error trying to parse datetime:  " + result);
                }
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to get version for {methodName}: {message}", methodName, ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Requests the antivirus engine to launch its native uninstallation process.
        /// </summary>
        /// <param name="retainSettings">
        /// If <c>true</c>, configurations, databases and basic settings will be retained when possible;
        /// if <c>false</c>, a complete erasure will be applied.
        /// </param>
        /// <returns>
        /// The process ID (PID) of the running uninstaller executable on success.
        /// </returns>
        public int InvokeUninstall(bool retainSettings)
        {
            if (_avClient == null)
            {
                throw new MibeRexException("AVClient has not been initialized.");
            }
            if (_avClient.AvEngineControl == null)
            {
                throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
            }

            // RetainSettings true asks the engine to keep configuration and databases where
            // possible; false asks for a complete erasure.
            var request = new Torroren.Sdk.Avenginecontrol.UninstallRequest { RetainSettings = retainSettings };
            try
            {
                var response = _avClient.AvEngineControl.InvokeUninstall(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [RetainSettings={settings}] | Response payload: [Pid={pid}]", nameof(InvokeUninstall), request.RetainSettings, response.Pid);
                // The returned value is the uninstaller's process ID. The uninstall keeps running
                // after this call returns.
                return response.Pid;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mappedException);
                throw mappedException;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to invoke uninstaller: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        #endregion

        #region Dispose methods

        /// <summary>
        /// Releases all resources used by the <see cref="AvEngineControl"/> object,
        /// including unsubscribing from the event stream in AVClient.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                // This undoes the subscription made in the constructor. It is the only managed
                // resource this class releases, and the shared client itself is not disposed here.
                this._avClient.EventReceived -= OnEventReceived;
            }

            // The flag is set after unsubscribing, so a second Dispose call returns at the first
            // check and does nothing.
            _disposed = true;
        }
        #endregion
    }
}
