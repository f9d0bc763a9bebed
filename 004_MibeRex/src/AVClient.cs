/*
 * Keeps one gRPC connection to the AV service alive and exposes its service clients and event
 * stream. Start checks the options, builds a license object and launches a background loop that
 * connects, performs a license handshake (preceded by an extra sign-in step when the license
 * requires one), opens the server event stream, and polls a health check every second,
 * reconnecting after a one-second pause when the check fails or connecting throws. Stream events
 * go through an event manager that may buffer and filter them before subscribers see them; this
 * client watches those events for user-status changes and republishes them. Three locks guard
 * separate state: connected/disposed flags, the published connection state, and whether the loop
 * should run. Stop cancels the loop and tears down the stream, event manager and channel, and
 * Dispose unhooks events and then calls Stop.
 */
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using MibeRex.License;
using MibeRex.Mapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Health.V1;
using Microsoft.Extensions.Logging;
using Torroren.Sdk;
using Torroren.Sdk.Common;
using Torroren.Sdk.Config;
using Torroren.Sdk.ExtraAuthSession;
using ExtraAuthUserStatus = MibeRex.Common.ExtraAuthUserStatus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;

namespace MibeRex
{
    /// <summary>
    /// Client for interacting with the Torroren AV service
    /// </summary>
    public sealed class AVClient : IAVClient, IDisposable, IExtraAuthSession
    {
        /// <summary>
        /// Deadline for each health call, both in CheckHealth and in the monitoring loop; a call
        /// that runs past 10 seconds fails with RpcException, which the loop treats as a lost
        /// connection.
        /// </summary>
        private const int HealthCheckDeadlineMs = 10000;
        /// <summary>
        /// Pause before the next connect attempt after a lost connection or a failed attempt.
        /// </summary>
        private const int ReconnectIntervalMs = 1000;   
        /// <summary>
        /// Interval between health polls while the connection is up.
        /// </summary>
        private const int ConnectionCheckIntervalMs = 1000;
        /// <summary>
        /// Fallback per-call timeout used when the options give a value outside 1 to 180 seconds.
        /// </summary>
        private const int DefaultCommandsTimeoutSecs = 5;
        private readonly ILogger? _logger;   
        private readonly ConnectionManager _connectionManager;
        private readonly ServiceClientFactory _serviceClientFactory;
        private readonly AvEventManager _eventManager;
        /// <summary>
        /// Seconds turned into the per-call deadline handed to the service client factory on each
        /// connect.
        /// </summary>
        private int _defaultTimeoutSecs;
        /// <summary>
        /// Handed to the event manager on each connect; 0 makes handlers run inline on the stream
        /// thread.
        /// </summary>
        private int _eventBufferCapacity;
        /// <summary>
        /// Filter keyed by protobuf payload case, built from the options; null when none were given
        /// or none had a positive interval.
        /// </summary>
        private IReadOnlyDictionary<Event.PayloadOneofCase, TimeSpan>? _eventFilterConfig;
        /// <summary>
        /// Created once per effective Start; it supplies the device license for the handshake,
        /// takes the server key, and is passed to the factory on every connect.
        /// </summary>
        private IAvLicense? _avLicense;
        /// <summary>
        /// Replaced on every connect and disposed in CleanupConnection.
        /// </summary>
        private ChannelBase? _channel;
        private bool _disposed;
        /// <summary>
        /// True from the end of a successful ConnectAsync until a failed health check, Stop, or the
        /// end of the loop task clears it.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// The loop runs while this is true; Start sets it, and Stop or a declined sign-in without
        /// retry clears it.
        /// </summary>
        private bool _autoReconnectEnabled;
        private AVClientConnectionState _connectionState = AVClientConnectionState.Disconnected;
        /// <summary>
        /// Cancels the current event stream and the event manager's work; a new one is made on each
        /// connect.
        /// </summary>
        private CancellationTokenSource? _cts;
        /// <summary>
        /// Cancels the maintenance loop; one exists per effective Start.
        /// </summary>
        private CancellationTokenSource? _reconnectCts;
        private Task? _streamTask;
        /// <summary>
        /// Guards _connected and _disposed together so IsConnected reads a consistent pair.
        /// </summary>
        private readonly object _connectionLock = new();
        /// <summary>
        /// Guards only _connectionState; events are raised outside it.
        /// </summary>
        private readonly object _connectionStateLock = new();
        /// <summary>
        /// Guards _autoReconnectEnabled and _reconnectCts so Start and Stop cannot interleave.
        /// </summary>
        private readonly object _reconnectLock = new();

        /// <summary>
        /// Saved by Start and used in the handshake for the extra-auth config and sign-in handler;
        /// Stop clears it.
        /// </summary>
        private ExtraAuthParameters? _extraAuthParameters;
        /// <summary>
        /// Saved by Start and reused for every new channel the loop creates.
        /// </summary>
        private GrpcConnectionConfiguration? _connectionConfiguration;

        /// <summary>
        /// Initializes a new instance of <see cref="AVClient"/> using a <see cref="ILogger{TCategoryName}"/> 
        /// Example:
        /// <code>
        /// ILoggerFactory loggerFactory = LoggerFactory.Create(builder =>
        /// {
        ///     builder
        ///         .SetMinimumLevel(LogLevel.Debug)
        ///         .AddConsole();
        /// });
        /// var logger = loggerFactory.CreateLogger<AVClient>();
        /// var client = new AVClient(logger);
        /// </code>
        /// </summary>
        /// <param name="logger">The logger for logging SDK operations</param>
        public AVClient(ILogger<AVClient> logger)
        {
            _logger = logger;
            Mapper = DataMapperConfigurator.CreateMapper();
            SdkVersion = SdkInfo.GetSdkVersion(_logger);
            _connectionManager = new ConnectionManager();
            _serviceClientFactory = new ServiceClientFactory();
            _eventManager = new AvEventManager(_logger);

            // Subscribed once here and removed in Dispose, so user-status events and drop-count
            // changes are relayed for every connection this client makes.
            _eventManager.EventReceived += OnEventReceived;
            _eventManager.DroppedEventsCountChanged += OnDroppedEventsCountChanged;

            _logger?.LogInformation(
                "Initializing AV client with default UDS path: {pipe}, SDK version: {version}",
                GrpcConnectionConfiguration.GetDefaultUdsSocketPath(),
                SdkVersion);
        }

        /// <summary>
        /// Occurs when the connection state changes
        /// </summary>
        public event EventHandler<AVClientConnectionState>? ConnectionStateChanged;

        /// <summary>
        /// Occurs when an error occurs during operation
        /// </summary>
        public event EventHandler<MibeRexException>? OnError;

        /// <summary>
        /// Event that is raised when the number of dropped events changes
        /// </summary>
        public event EventHandler? DroppedEventsCountChanged;

        /// <summary>
        /// Subscriptions go straight to the event manager, so handlers receive the raw protobuf
        /// events on whatever thread the manager raises them.
        /// </summary>
        internal event Action<Torroren.Sdk.Event> EventReceived
        {
            add { _eventManager.EventReceived += value; }
            remove { _eventManager.EventReceived -= value; }
        }
      
        /// <summary>
        /// Gets the current version of the SDK
        /// </summary>
        public string SdkVersion { get; }   

        /// <summary>
        /// Gets a value indicating whether the client is connected to the event stream
        /// </summary>
        public bool IsConnected 
        { 
            get
            {
                // Reading both flags under the lock Dispose uses to set _disposed means a disposed
                // client always reports not connected.
                lock (_connectionLock)
                {
                    return _connected && !_disposed;
                }
            }
        }

        /// <summary>
        /// Gets the total number of events that were dropped because the bounded buffer was full.
        /// Always 0 when the buffer is disabled (EventBufferCapacity = 0).
        /// </summary>
        public long DroppedEventsCount => _eventManager?.DroppedEventsCount ?? 0;

        internal IDataMapper Mapper { get; }    

        /// <summary>
        /// The comparison and store happen under the lock, but ConnectionStateChanged is raised
        /// after leaving it, so handlers can read the state without contention. Assigning the
        /// current value raises nothing: the loop sets Connecting on every pass, yet subscribers
        /// hear it only on a change.
        /// </summary>
        private AVClientConnectionState ConnectionState 
        {
            get
            {
                lock (_connectionStateLock)
                {
                    return _connectionState;
                }
            }
            set
            {
                var changed = false;

                lock (_connectionStateLock)
                {
                    changed = _connectionState != value;
                    if (changed)
                        _connectionState = value;
                }

                if (changed)
                    ConnectionStateChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Set by Start from the license's extra-auth mode and cleared by Stop.
        /// </summary>
        internal bool ExtraAuthRequired { get; private set; }

        /// <summary>
        /// Each of these properties asks the factory on every access instead of caching a client
        /// here.
        /// </summary>
        internal Torroren.Sdk.Ondemandscan.OnDemandScanService.OnDemandScanServiceClient OnDemandScan => _serviceClientFactory.OnDemandScan;
        internal Torroren.Sdk.Scanexclusions.ScanExclusionsService.ScanExclusionsServiceClient ScanExclusions => _serviceClientFactory.ScanExclusions;
        internal Torroren.Sdk.Netguard.NetGuardService.NetGuardServiceClient NetGuard => _serviceClientFactory.NetGuard;
        internal Torroren.Sdk.Quarantine.QuarantineService.QuarantineServiceClient Quarantine => _serviceClientFactory.Quarantine;
        internal Torroren.Sdk.Config.ConfigurationService.ConfigurationServiceClient Config => _serviceClientFactory.Config;
        internal Torroren.Sdk.Wscconfig.WscConfigurationService.WscConfigurationServiceClient WscConfig => _serviceClientFactory.WscConfig;
        internal Torroren.Sdk.ExtraAuthSession.ExtraAuthSessionService.ExtraAuthSessionServiceClient ExtraAuthSession => _serviceClientFactory.ExtraAuthSession;
        internal Torroren.Sdk.Rtp.RealTimeProtectionService.RealTimeProtectionServiceClient RealTimeProtection => _serviceClientFactory.RealTimeProtection;
        internal Torroren.Sdk.Allowedprocess.AllowedProcessManager.AllowedProcessManagerClient AllowedProcessManager => _serviceClientFactory.AllowedProcessManager;
        internal Torroren.Sdk.Avenginecontrol.AvEngineControlService.AvEngineControlServiceClient AvEngineControl => _serviceClientFactory.AvEngineControl;
        internal Torroren.Sdk.Logsettings.LogSettingsService.LogSettingsServiceClient LogSettings => _serviceClientFactory.LogSettings;
        internal Torroren.Sdk.Macos.ConfigurationService.ConfigurationServiceClient MacosConfig => _serviceClientFactory.MacosCinfig;
        internal Grpc.Health.V1.Health.HealthClient HealthClient => _serviceClientFactory.HealthClient;

        /// <summary>
        /// Full gRPC method paths handed to the factory with the license on every connect: the
        /// event stream, the handshake itself, the three extra-auth session calls made on the
        /// handshake path, and the health check.
        /// </summary>
        private static readonly string[] OpenMethods =
        {
            "/torroren.sdk.EventService/StreamEvents",
            "/torroren.sdk.config.ConfigurationService/SecurityHandshake",
            "/torroren.sdk.extra_auth_session.ExtraAuthSessionService/Initialize",
            "/torroren.sdk.extra_auth_session.ExtraAuthSessionService/SetExtraAuthRefreshToken",
            "/torroren.sdk.extra_auth_session.ExtraAuthSessionService/IsSignedIn",
            "/grpc.health.v1.Health/Check"
        };

        /// <summary>
        /// Translates public event types to payload cases. Null or empty input gives null instead
        /// of an empty map, and intervals of zero or less are dropped; for example {A: 2s, B: 0s}
        /// becomes {case of A: 2s}.
        /// </summary>
        private static IReadOnlyDictionary<Event.PayloadOneofCase, TimeSpan>? ConvertEventFilterConfig(
            IReadOnlyDictionary<AvEventType, TimeSpan>? eventFilterConfig)
        {
            if (eventFilterConfig == null || eventFilterConfig.Count == 0)
                return null;

            return eventFilterConfig
                .Where(pair => pair.Value > TimeSpan.Zero)
                .ToDictionary(
                    pair => AvEventTypeMapper.ToPayloadCase(pair.Key),
                    pair => pair.Value);
        }

        /// <summary>
        /// Checks the health of the service
        /// </summary>
        public void CheckHealth()
        {
            // The connection check comes before the platform check, so a disconnected client
            // throws on every platform.
            if (!IsConnected)
                throw new InvalidOperationException("Cannot perform a health check while disconnected.");

            // The health service is only called on Windows, matching the monitoring loop;
            // elsewhere a connected client passes without a call.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return;

            // Blocks for up to the 10-second deadline; an RpcException from the call reaches the
            // caller unwrapped.
            var response = _serviceClientFactory.HealthClient.Check(
                new HealthCheckRequest(),
                deadline: DateTime.UtcNow.AddMilliseconds(HealthCheckDeadlineMs));

            // Any status other than Serving, such as NotServing or Unknown, becomes an
            // InvalidOperationException.
            if (response.Status != HealthCheckResponse.Types.ServingStatus.Serving)
                throw new InvalidOperationException($"Health check failed: service status is {response.Status}.");
        }

        /// <summary>
        /// Starts the maintain connection loop
        /// </summary>
        /// <param name="options">Options for starting the client</param>
        /// <exception cref="AvConnectionException">Thrown when the client is disposed or connection cannot be established</exception>
        public void Start(AVClientStartOptions options)
        {
            // The disposed check comes before the argument checks, and the ObjectDisposedException
            // is kept as the inner exception.
            if (_disposed)
            {
                var disposedEx = new ObjectDisposedException(nameof(AVClient));
                throw new AvConnectionException("AV Client is disposed.", disposedEx);
            }

            if (options == null)
                throw new ArgumentNullException(nameof(options), "options cannot be null.");

            if (options.GrpcConnectionConfiguration == null)
                throw new ArgumentNullException(nameof(options), "GrpcConnectionConfiguration cannot be null.");

            // These fields are overwritten on every Start, even when the loop is already running
            // and the call returns early below, so a second Start changes what the next reconnect
            // uses without creating a new license or loop.
            _connectionConfiguration = options.GrpcConnectionConfiguration;

            // Extra authentication is required whenever the license yields a non-empty mode
            // string.
            ExtraAuthRequired = !string.IsNullOrEmpty(ExtraAuthServiceCore.GetExtraAuthMode(_logger, options.CompanyLicense));

            if (ExtraAuthRequired && options.ExtraAuthParameters == null)
                throw new ArgumentNullException(nameof(options), "ExtraAuthParameters cannot be null when the license requires extra authentication.");

            _extraAuthParameters = options.ExtraAuthParameters;

            _eventBufferCapacity = options.EventBufferCapacity;

            _eventFilterConfig = ConvertEventFilterConfig(options.EventFilterConfig);

            // Validate event event buffer capacity       
            if (_eventBufferCapacity == 0)
            {
                // No buffering needed - events processed inline
                _logger?.LogWarning(
                    "Event buffer disabled (capacity = 0). Event handlers will execute inline on the gRPC thread.");
            }

            // Only 1 to 180 is accepted; for example 30 is kept, while 0 or 300 falls back to 5.
            if (options.DefaultTimeoutSecs > 0 && options.DefaultTimeoutSecs <= 180)
            {
                _defaultTimeoutSecs = options.DefaultTimeoutSecs;
            }
            else
            {               
                _defaultTimeoutSecs = DefaultCommandsTimeoutSecs;
            }        

            try
            {
                _logger?.LogInformation(">>> START ATTEMPT <<<");

                // The lock and flag make Start a no-op while a loop is running, so there is never
                // more than one maintenance task per client.
                lock (_reconnectLock)
                {
                    if (_autoReconnectEnabled)
                        return;

                    _avLicense = new AvLicense(options.LicBackendEnv, options.CompanyLicense, options.LicenseLogFileLocation, _logger);
                    _autoReconnectEnabled = true;
                    _reconnectCts = new CancellationTokenSource();

                    // The loop task is not stored; Stop ends it only through the flag and the
                    // token.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await MaintainConnectionAsync(_reconnectCts.Token);
                        }
                        catch (OperationCanceledException)
                        {
                            // Expected during shutdown
                        }
                        catch (Exception ex)
                        {
                            _logger?.LogError(ex, "Maintain connection task failed");
                        }
                        finally
                        {
                            // Ensure we're marked as disconnected after the task ends
                            lock (_connectionLock)
                            {                               
                                _connected = false;
                            }
                            // Only this line publishes Disconnected. Stop clears _connected but
                            // leaves the state alone, so subscribers see Disconnected once the
                            // loop task has finished, whether through cancellation, an error, or a
                            // declined sign-in.
                            ConnectionState = AVClientConnectionState.Disconnected;
                        }
                    });
                }
            }
            catch (Exception)
            {              
                throw;
            }
        }

        /// <summary>
        /// Called at the start of every ConnectAsync and by Stop; the null-conditional calls let it
        /// run before any connection exists.
        /// </summary>
        private void CleanupConnection()
        {
            // Cancelling first ends the stream's MoveNext, so the wait below can return.
            _cts?.Cancel();
            // Waiting for the stream task before deinitializing the event manager keeps RaiseEvent
            // from being called on a manager that has already been torn down. Any fault from the
            // stream, including the MibeRexException thrown by StartListening, is swallowed here so
            // cleanup always runs to the end.
            try { _streamTask?.Wait(); } catch { }
            _eventManager.Deinitialize();
            (_channel as IDisposable)?.Dispose();
            _cts?.Dispose();
            // Clearing the fields lets the next ConnectAsync or Stop find nothing left to tear
            // down.
            _streamTask = null;
            _channel = null;
            _cts = null;
        }

        /// <summary>
        /// Stops the connection loop
        /// </summary>
        public void Stop()
        {
            // A Stop without a running loop, including a second Stop or the one inside Dispose
            // after an earlier Stop, returns here without any teardown.
            lock (_reconnectLock)
            {
                if (!_autoReconnectEnabled)
                    return;

                _autoReconnectEnabled = false;
                // Cancelling ends any pending delay in the loop with TaskCanceledException, and
                // the loop condition then ends the loop.
                _reconnectCts?.Cancel();
                _reconnectCts?.Dispose();
                _reconnectCts = null;
            }

            // Runs outside the reconnect lock because it blocks until the stream task ends.
            CleanupConnection();    

            lock (_connectionLock)
            {
                _connected = false;
            }

            // Cleared so the next Start works out extra auth again from its own license.
            ExtraAuthRequired = false;
            _extraAuthParameters = null;

            _logger?.LogInformation("Disconnected from AV service");
        }

        /// <summary>
        /// Each pass publishes Connecting, connects if needed, polls health until a check fails,
        /// then waits a second. For example, if the check fails at time t, the inner loop breaks,
        /// the outer block logs the loss and waits 1 s, and the next pass builds a fresh channel
        /// and handshake.
        /// </summary>
        private async Task MaintainConnectionAsync(CancellationToken ct)
        {
            _logger?.LogInformation("Starting connection maintenance");

            while (_autoReconnectEnabled && !ct.IsCancellationRequested)
            {
                ConnectionState = AVClientConnectionState.Connecting;

                try
                {
                    if (!IsConnected)
                    {
                        _logger?.LogInformation("Attempting to connect to AV service...");
                        // Failures to connect, handshake or sign in are handled by the general
                        // catch below, which raises OnError and waits a second before retrying.
                        await ConnectAsync(ct).ConfigureAwait(false);
                    }

                    // Monitor connection health
                    while (IsConnected && !ct.IsCancellationRequested)
                    {
                        // Passing the token lets Stop end this wait at once.
                        await Task.Delay(ConnectionCheckIntervalMs, ct).ConfigureAwait(false);

                        // Check connection state
                        bool isOk = true;
                        try
                        {
                            // Off Windows no check is made, so isOk stays true and the inner loop
                            // leaves only on cancellation.
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                // The call is not given the loop token, so an in-flight check ends
                                // only at its 10-second deadline.
                                var resp = await _serviceClientFactory.HealthClient.CheckAsync(new HealthCheckRequest(), deadline: DateTime.UtcNow.AddMilliseconds(HealthCheckDeadlineMs));
                                if (resp.Status != HealthCheckResponse.Types.ServingStatus.Serving)
                                {
                                    isOk = false;
                                }
                            }
                        }
                        catch (Grpc.Core.RpcException)
                        {
                            // Only RpcException marks the connection bad; any other exception goes
                            // to the outer catch.
                            isOk = false;
                        }

                        if (!isOk)
                        {
                            _logger?.LogWarning("Health check failed");
                            // Clearing the flag makes the outer block treat the connection as
                            // lost; the old stream and channel are torn down by CleanupConnection
                            // on the next connect.
                            _connected = false;
                            break;
                        }
                    }

                    // Only attempt to reconnect if we're still supposed to be running
                    if (!IsConnected)
                    {
                        _logger?.LogWarning("Connection lost");
                        if (_autoReconnectEnabled && !ct.IsCancellationRequested)
                        {
                            // The delay is logged in whole seconds: 1000 / 1000 = 1.
                            _logger?.LogInformation("Will attempt to reconnect in {seconds} seconds...", ReconnectIntervalMs / 1000);
                            ConnectionState = AVClientConnectionState.Connecting;
                            await Task.Delay(ReconnectIntervalMs, ct).ConfigureAwait(false);
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    // Cancelled delays land here, and the loop condition then sees the
                    // cancellation and exits.
                    _logger?.LogInformation("Connection maintenance stopped normally");
                }
                catch (Exception ex)
                {
                    // The OperationCanceledException thrown after a declined sign-in is not a
                    // TaskCanceledException, so it ends up here and raises OnError on this
                    // background thread.
                    _logger?.LogError(ex, "Error in connection maintenance: {message}", ex.Message);
                    OnError?.Invoke(this, new MibeRexException("Error in connection maintenance", ex));

                    // Still try to reconnect unless we're shutting down
                    if (_autoReconnectEnabled && !ct.IsCancellationRequested)
                    {
                        // When the flag was cleared, as after a declined sign-in without retry,
                        // this block is skipped and the loop ends on its next check.
                        _connected = false;
                        ConnectionState = AVClientConnectionState.Connecting;
                        await Task.Delay(ReconnectIntervalMs, ct).ConfigureAwait(false);
                    }
                }
            }

            _logger?.LogInformation("Connection maintenance ended");
        }

        /// <summary>
        /// Initializes the extra-auth session (with the configured value or an empty string), signs
        /// in first if required, then sends the device license and passes the server's public key
        /// to the license object. It returns the license object's verdict, and ConnectAsync turns
        /// false into an AuthenticationException.
        /// </summary>
        private async Task<bool> SecurityHandshakeAsync(CancellationToken cancellationToken = default)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(AVClient));

            if (ExtraAuthRequired)
            {
                // Start has already rejected null ExtraAuthParameters when extra auth is required,
                // which the null-forgiving operator relies on.
                InitializeExtraAuthSession(_extraAuthParameters!.ExtraAuthConfig);
                await PreHandshakeExtraAuth().ConfigureAwait(false);
            }
            else
            {
                // The session is initialized even without extra auth, using an empty config.
                InitializeExtraAuthSession(string.Empty);
            }

            var parameters = new DeviceLicense();

            try
            {
                // License errors are rethrown unchanged by the first catch rather than wrapped.
                parameters.License = _avLicense!.GetDeviceLicense();
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [License=****]",
                    "SecurityHandshake");
                // If Config is null, result is null and the dereference below throws
                // NullReferenceException, which the generic catch wraps as an MibeRexException.
                var result = _serviceClientFactory.Config?.SecurityHandshake(parameters);
                return _avLicense.SetServicePubkey(result!.Pubkey);                
            }
            catch (AvLicenseException licEx)
            {
                _logger?.LogError(licEx, "License error while trying to do Security handshake: {message}", licEx.Message);
                throw;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                // The mapped SDK exception is thrown in place of the RpcException.
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Unexpected error while trying to do security handshake: {message}", ex.Message);
                throw new MibeRexException("Unexpected error while trying to do security handshake: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Tears down any previous connection, builds a new channel, reinitializes the service
        /// clients, performs the handshake, then starts the event manager and stream, and only
        /// after that marks the client connected.
        /// </summary>
        private async Task ConnectAsync(CancellationToken cancellationToken = default)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(AVClient));

            try
            {
                // Clean up existing connection if any
                CleanupConnection();
                // With the default of 5 this gives a 5-second deadline for each call the factory's
                // clients make.
                TimeSpan deadline = TimeSpan.FromSeconds(_defaultTimeoutSecs);
                _channel = ConnectionManager.CreateChannel(_logger, _connectionConfiguration!);
                _serviceClientFactory.Initialize(_avLicense!, _channel, OpenMethods, _logger, deadline);

                // The only caller here invokes this when IsConnected is false, and the disposed
                // check above rules out the other cause, so the handshake runs on every connect.
                bool performHandshake = false;

                // Send security handshake only if we're not connected already
                if (!_connected)
                {
                    performHandshake = true;
                }

                if (performHandshake)
                {
                    if (!await SecurityHandshakeAsync(cancellationToken))
                    {
                        throw new AuthenticationException("Handshake failed: server reply was invalid.");
                    }
                }

                // Start event streaming
                _cts = new CancellationTokenSource();
                // The manager is initialized before the stream starts so RaiseEvent always finds
                // it live; sharing the token lets a single Cancel stop both.
                _eventManager.Initialize(_eventBufferCapacity, _cts.Token, _eventFilterConfig);
                // A stream failure faults only this task and does not clear _connected; the health
                // poll is what notices a dead service.
                _streamTask = Task.Run(() => StartListening(_cts.Token), cancellationToken);

                lock (_connectionLock)
                {
                    // Set only after the handshake and stream start succeed, so a failed attempt
                    // leaves the client disconnected.
                    _connected = true;
                }

                ConnectionState = AVClientConnectionState.Connected;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Failed to connect to AV services: {message}", ex.Message);
                // Logged here and rethrown for the loop to report and retry.
                throw;
            }
        }

        /// <summary>
        /// Reads events until the server ends the stream or the token is cancelled, passing each
        /// one straight to RaiseEvent, where with capacity 0 the handlers run before the next event
        /// is read.
        /// </summary>
        private async Task StartListening(CancellationToken cancellationToken)
        {
            try
            {
                // If the server closes the stream normally, MoveNext returns false and the task
                // ends quietly, and nothing here triggers a reconnect.
                using (var call = _serviceClientFactory.EventService.StreamEvents(new Empty(), cancellationToken: cancellationToken))
                {
                    _logger?.LogDebug("Connected to event stream");

                    var responseStream = call.ResponseStream;
                    while (await responseStream.MoveNext(cancellationToken))
                    {
                        _eventManager.RaiseEvent(responseStream.Current);
                    }
                }
            }
            catch (RpcException rpcEx) when (rpcEx.StatusCode == StatusCode.Cancelled)
            {
                // Cancelled is the expected status when CleanupConnection cancels the stream.
                _logger?.LogDebug("Event stream cancelled");
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error in event stream; Exception: {message}", ex.Message);
                throw new MibeRexException("Error in event stream", ex);
            }
        }

        /// <summary>
        /// Relays the manager's notification with this client as the sender.
        /// </summary>
        private void OnDroppedEventsCountChanged(object? sender, EventArgs e)
        {
            DroppedEventsCountChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Disposes the AV client
        /// </summary>
        public void Dispose()
        {
            // A second Dispose only logs.
            if (_disposed)
            {
                _logger?.LogInformation("AV client already disposed");
                return;
            }

            try
            {
                if (_eventManager != null)
                {
                    // Unhooking first stops user-status and drop-count notifications from reaching
                    // subscribers during teardown.
                    _eventManager.EventReceived -= OnEventReceived;
                    _eventManager.DroppedEventsCountChanged -= OnDroppedEventsCountChanged;
                    _eventManager.Dispose();
                }

                Stop();

                lock (_connectionLock)
                {
                    // Set after Stop, so that teardown runs against a client not yet marked
                    // disposed; from here on IsConnected is always false.
                    _disposed = true;
                }

                _logger?.LogInformation("AV client disposed");
            }
            catch (Exception ex)
            {
                // Any exception raised during disposal is logged as a warning and not rethrown.
                _logger?.LogWarning(ex, "Error during cleanup: {message}", ex.Message);
            }
        }

        /// <summary>
        /// Event that is raised when the user's Extra Auth status changes
        /// </summary>
        public event EventHandler<ExtraAuthUserStatus>? UserStatusChanged;

        /// <summary>
        /// Raised from the event path and from the sign-in step of the handshake.
        /// </summary>
        private void RaiseUserStatusChanged(ExtraAuthUserStatus status)
        {
            UserStatusChanged?.Invoke(this, status);
        }

        /// <summary>
        /// Only user-status events are acted on here; every event still reaches EventReceived
        /// subscribers through the manager.
        /// </summary>
        private void OnEventReceived(Torroren.Sdk.Event evt)
        {
            if (evt.PayloadCase == Torroren.Sdk.Event.PayloadOneofCase.ExtraAuthUserStatusChanged)
            {
                // The mapper converts the protobuf status into the SDK's own status enum.
                var status = Mapper.Map<Torroren.Sdk.ExtraAuthUserStatus, ExtraAuthUserStatus>(evt.ExtraAuthUserStatusChanged.Status);
                RaiseUserStatusChanged(status);
                _logger?.LogDebug("[gRPC] Event: {eventName} | Payload: [Status={status}]",
                    nameof(evt.ExtraAuthUserStatusChanged), evt.ExtraAuthUserStatusChanged.Status);
            }
        }

        #region IExtraAuthSession
        /// <summary>
        /// Asks the service directly, so it throws the same mapped or wrapped errors as
        /// IsSignedInWithExtraAuth.
        /// </summary>
        bool IExtraAuthSession.IsSignedIn()
        {
            return IsSignedInWithExtraAuth();
        }

        /// <summary>
        /// When the session client is null, the call is skipped without error, though the debug
        /// line is still written.
        /// </summary>
        void IExtraAuthSession.SignOut()
        {
            var request = new Empty();

            var client = this.ExtraAuthSession;

            try
            {
                client?.SignOut(request);
                _logger?.LogDebug("[gRPC] Command: {commandName}", "SignOut");
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to log out: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Sends the given config and returns the service's string; a null client leaves result
        /// null, and the dereference is then wrapped as MibeRexException.
        /// </summary>
        string IExtraAuthSession.TestHook(string config)
        {
            var client = this.ExtraAuthSession;

            ExtraAuthSessionTestHookParameters parameters = new ExtraAuthSessionTestHookParameters();
            parameters.Config = config;

            try
            {
                var result = client?.TestHook(parameters);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [Config={config}] | Response payload: [Value={response}]",
                    "TestHook", parameters.Config, result!.Value);
                return result!.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error trying to call test hook: {message}", ex.Message);
                throw new MibeRexException("Unexpected error: " + ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// This method handles the Extra Auth handling, if Extra Auth is enabled.
        /// Handles error handling when the caller fails to sign in, and also raises the user status changed event.
        /// </summary>
        private async Task PreHandshakeExtraAuth()
        {
            // The result stays null when the user is already signed in, so no token is sent and no
            // status event is raised.
            ExtraAuthSignInResult? result = null;

            if (!IsSignedInWithExtraAuth())
            {
                // Start checks only that ExtraAuthParameters is non-null, not its SignInHandler.
                result = await _extraAuthParameters!.SignInHandler!.TrySignInAsync().ConfigureAwait(false);

                // A null result means the sign-in was declined.
                if (result == null)
                {
                    // Without retry, clearing the flag makes the loop stop after this attempt, and
                    // the loop task's finally then publishes Disconnected; with retry, the loop
                    // tries again after a second.
                    if (!_extraAuthParameters.RetryConnectAfterSignInError)
                    {
                        lock (_reconnectLock)
                        {
                            _autoReconnectEnabled = false;
                        }
                    }
                    throw new OperationCanceledException();
                }
            }

            if (result != null)
            {
                // The token is sent to the service before the handshake continues, and SignedIn is
                // then raised to subscribers.
                SetExtraAuthRefreshToken(result.RefreshToken);
                RaiseUserStatusChanged(ExtraAuthUserStatus.SignedIn);
            }
        }

        /// <summary>
        /// Receives an empty string when the license does not require extra auth.
        /// </summary>
        internal void InitializeExtraAuthSession(string extraAuthConfig)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(AVClient));

            ExtraAuthSessionInitParameters request = new ExtraAuthSessionInitParameters();

            try
            {
                request.ExtraAuthConfig = extraAuthConfig;

                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [Config={config}]",
                    "Initialize", request.ExtraAuthConfig);

                // A null session client skips the call without error.
                _serviceClientFactory.ExtraAuthSession?.Initialize(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Unexpected error while trying to initialize extra auth: {message}", ex.Message);
                throw new MibeRexException("Unexpected error while trying to initialize extra auth: " + ex.Message, ex);
            }
        }

        internal void SetExtraAuthRefreshToken(string extraAuthRefreshToken)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(AVClient));

            var request = new StringRequest();

            try
            {
                request.Value = extraAuthRefreshToken;

                _logger?.LogDebug("[gRPC] Command: {commandName} | Request payload: [RefreshToken=****]",
                    nameof(SetExtraAuthRefreshToken));

                // A null session client skips the call without error.
                _serviceClientFactory.ExtraAuthSession?.SetExtraAuthRefreshToken(request);
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Unexpected error while trying to set extra auth refresh token: {message}", ex.Message);
                throw new MibeRexException("Unexpected error while trying to set extra auth refresh token: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Called by the sign-in step before each handshake and by the IsSignedIn interface method.
        /// </summary>
        internal bool IsSignedInWithExtraAuth()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(AVClient));

            var request = new Empty();

            try
            {
                // A null client leaves result null, so the dereference below throws and the
                // generic catch reports it as an MibeRexException.
                var result = _serviceClientFactory.ExtraAuthSession?.IsSignedIn(request);
                _logger?.LogDebug("[gRPC] Command: {commandName} | Response payload: [SinedIn={response}]",
                    "IsSignedIn", result!.Value);
                return result!.Value;
            }
            catch (RpcException ex)
            {
                _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", ex.StatusCode, ex.Status.Detail);
                GrpcExceptionHandler.Map(ex, out var mapped);
                throw mapped;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Unexpected error while trying to get extra auth signed in status: {message}", ex.Message);
                throw new MibeRexException("Unexpected error while trying to get extra auth signed in status: " + ex.Message, ex);
            }
        }
    }
}
