using System.Collections.ObjectModel;
using l0hn.uuid;
using UnifiedSDK;
using UnifiedSDK.Core.Model;
using UnifiedSDK.Core.Model.Enums;
using UnifiedSDK.Core.Model.EventArgs;
using UnifiedSDK.Core.RPC;
using UnifiedSDK.Core.RPC.Bypass;
using UnifiedSDK.Core.RPC.RouteViaVpn;
using UnifiedSDK.Core.RPC.Vpn;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Threading;
using Utilizr.Util;

namespace vpn.wrapper
{
    /// <summary>
    /// Dispose releases the SDK client and blocks until the runner has stopped the host process,
    /// logging rather than throwing any failure.
    /// </summary>
    public class PangoSdkWrapper : ISDKWrapper, IDisposable
    {
        /// <summary>
        /// Passed as BaseUri to every InitializeAsync call.
        /// </summary>
        private const string PANGO_API_URI = "https://api.pango-cloud.com/";
        /// <summary>
        /// Used as the login Method, and as the CarrierId when the requested credential carries
        /// none.
        /// </summary>
        private const string AUTH_METHOD = "dorvenia";

        /// <summary>
        /// Set by PopulateUniqueId before each new SDK client is created, and sent as DeviceId
        /// during initialisation.
        /// </summary>
        private string? _deviceId = null!;

        #region Semi Private Methods

        private readonly PangoSDKConfig _config;
        private readonly PangoSdkRunner _sdkRunner;

        /// <summary>
        /// Null until the first initialise and set back to null by GracefulStopSDK; each initialise
        /// replaces it with a new client.
        /// </summary>
        private UnifiedSDK.SDK? _sdk;
        private ConnectInfo? _lastConnectedInfo = null;
        /// <summary>
        /// Last known SDK state, written by StateChanged, _disconnect, HasPreviousConnection and an
        /// unplanned process exit; CurrentStatus maps it to the app's ConnectionStatus.
        /// </summary>
        private OperationalState _lastConnectionStatus = OperationalState.Disconnected;
        /// <summary>
        /// Created once, on the first successful initialise, and kept afterwards; it runs the
        /// parameterless RefreshLocations every hour and whenever RunNow is called.
        /// </summary>
        private RepeatingTask? _locationRefreshTask;
        private bool _loggingEnabled = false;
        private bool _shuttingDown = false;
        /// <summary>
        /// Both flags are checked by PerformWithAutoReinit, _InitialiseSDK and
        /// EnsurePangoProcessRunning; _shuttingDown is never cleared, while _updating is cleared by
        /// AbortSoftwareUpdate.
        /// </summary>
        private bool _updating = false; // flag set to indicate the sdk is stopping/stopped so other actions don't try and perform themselves
        private PangoLogger? _pangoLogger = null;
        /// <summary>
        /// Token returned by a successful login and sent with credential, start, location and
        /// logout requests; null or empty makes EnsureLoggedIn log in again.
        /// </summary>
        private string? _accessToken;

        /// <summary>
        /// Throws instead of returning null, so callers can chain calls on the client without their
        /// own null checks.
        /// </summary>
        private UnifiedSDK.SDK GetSDK()
        {
            if (_sdk == null)
            {
                throw new NullReferenceException("sdk access attempt before sdk initialised");
            }

            return _sdk;
        }
        #endregion
        #region Callbacks
        /// <summary>
        /// Method called when download/upload counts updated
        /// </summary>
        public event EventHandler<TrafficEventWrapper>? DataTransferUpdate;
        /// <summary>
        /// Method called when status has changed
        /// </summary>
        public event EventHandler<ConnectionStatus>? VpnConnectionStatusChanged;
        /// <summary>
        /// Event raised if this wrapper has called the login api
        /// </summary>
        public event EventHandler? LoggedIn;

        /// <summary>
        /// Event raised if this wrapper has called the logout api
        /// </summary>
        public event EventHandler? LoggedOut;

        /// <summary>
        /// Event raised if this wrapper has logged in with a token it has failed to verify, so there is no local client id
        /// </summary>
        public event EventHandler? AuthenticationError;

        /// <summary>
        /// Event raised if the list of location has been refreshed
        /// </summary>
        public event EventHandler? LocationsRefreshed;
        /// <summary>
        /// Event raised by the sdk to signal an error occurred with the sdk that should be logged
        /// </summary>
        public event EventHandler<SdkErrorWrapper>? ErrorRaised;

        /// <summary>
        /// Event raised if the wrapper needs jwt credentials
        /// </summary>
        public event EventHandler<RequestCredentialsEventArgs>? CredentialsRequired;

        #endregion
        /// <summary>
        /// Guards the five location collections below, which _RefreshLocations clears and refills
        /// together.
        /// </summary>
        private readonly object LOCATION_LOCK = new();
        /// <summary>
        /// Keyed by Location.Name, the same value used as LocationWrapper.Id.
        /// </summary>
        private Dictionary<string, Location>? _locationLookup = new();
        /// <summary>
        /// Keyed by VpnCustomLocation.Location, so GetLocation finds an entry only when a wrapper's
        /// Id equals that field.
        /// </summary>
        private Dictionary<string, VpnCustomLocation>? _customLocationLookup = new();
        private readonly List<Location> _locations = new();
        private readonly List<VpnCustomLocation> _customLocations = new();
        private readonly List<LocationWrapper> _wrappedLocations = new();

        /// <summary>
        /// EnsureLoggedIn waits on this barrier and on _loginBarrier, so it does not start a second
        /// initialise or login while one is already in flight.
        /// </summary>
        private readonly ActionBarrier _initialiseBarrier = new("pango sdk wrapper initialise");
        /// <summary>
        /// Protocol sent with GetLocationsAsync; stays UDP until RefreshLocations(protocol,
        /// transport) sets it.
        /// </summary>
        private Protocol _protocolHint = Protocol.UDP;
        private ActionBarrier _refreshLocationBarrier = new ActionBarrier("refresh location barrier");
        private ActionBarrier _loginBarrier = new ActionBarrier("login barrier");


        public ReadOnlyObservableCollection<LocationWrapper> Locations
        {
            get
            {
                lock (LOCATION_LOCK)
                {
                    // Built under LOCATION_LOCK on every read, so a refresh running at the same
                    // time cannot clear the list halfway through the build.
                    return new ReadOnlyObservableCollection<LocationWrapper>(_wrappedLocations.ToObservableCollection());
                }
            }
        }
        private bool _initialised = false;
        public bool Initialised => _initialised;
        public ConnectionStatus CurrentStatus
        {
            get
            {
                switch (_lastConnectionStatus)
                {
                    case OperationalState.Disconnected:
                        return ConnectionStatus.Disconnected;
                    case OperationalState.Connecting:
                        return ConnectionStatus.Connecting;
                    case OperationalState.Connected:
                        return ConnectionStatus.Connected;
                    // DirectConnection is also the state set when the host process exits
                    // unexpectedly, so that case reads as Disconnected.
                    case OperationalState.DirectConnection:
                        return ConnectionStatus.Disconnected;
                    // Any other SDK state is reported as Connecting.
                    default:
                        return ConnectionStatus.Connecting;
                }
            }
        }



        public PangoSdkWrapper(PangoSDKConfig config, bool enableLogging = true)
        {
            _config = config;
            _loggingEnabled = enableLogging;
            _sdkRunner = new PangoSdkRunner(_config);

            // After the host process exits unexpectedly, the cleared flag makes SdkIsReady false,
            // so the next login or wrapped action initialises again and restarts the process.
            _sdkRunner.UnplannedProcessExit += (s, e) =>
            {
                _initialised = false;
                _lastConnectionStatus = OperationalState.DirectConnection;
                VpnConnectionStatusChanged?.Invoke(this, CurrentStatus);
            };

        }

        /// <summary>
        /// IsPangoProcessRunning is evaluated first and clears _initialised when the process is
        /// down, so this check also keeps that flag in step with the process.
        /// </summary>
        private bool SdkIsReady()
        {
            return IsPangoProcessRunning() && _sdk != null && _initialised;
        }

        /// <summary>
        /// Attempts to obtain your object from the lookup, possibly forcing a location refresh. If the location doesnt exist after a refresh, null is returned
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        private async Task<VpnCustomLocation?> GetLocation(LocationWrapper location)
        {
            Log.Info("getting custom location for " + location.Id);
            VpnCustomLocation? ret = null;
            lock (LOCATION_LOCK)
            {
                if (location.Id != null)
                {
                    // The lookup is matched on the wrapper's Id; a wrapper with a null Id always
                    // falls through to the refresh.
                    _customLocationLookup?.TryGetValue(location.Id, out ret);
                }

                if (ret != null)
                {
                    Log.Info("got custom location: " + ret.Location);
                    return ret;
                }
            }

            // maybe have to refresh the location list
            if (_locationRefreshTask != null)
            {
                Log.Info("location was null, running location refresh task");
                // RunNow goes through RefreshLocations, which logs in first if needed, so a miss
                // can trigger a credentials request.
                await _locationRefreshTask.RunNow();
                Log.Info("location refresh task finished");
            }

            lock (LOCATION_LOCK)
            {
                if (location.Id != null)
                {
                    _customLocationLookup.TryGetValue(location.Id, out ret);
                }
            }

            if (ret == null)
            {
                Log.Warning("custom location was still null after a location refresh task");
            }

            return ret;
        }

        /// <summary>
        /// Performs an action, and attempts to re-initialise the sdk if the reinitialise exception is thrown. Any exceptions from the action are passed through this method
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private async Task PerformWithAutoReinit(Func<Task> action, string name)
        {
            if (_shuttingDown || _updating)
            {
                throw new SDKException("cannot perform " + name + " action while sdk is signalled for shutdown or prepared for updates");
            }

            try
            {
                await action();
            }
            catch (PangoSDKNotInitialisedException)
            {
                // Clearing the flag first stops _InitialiseSDK from returning early as already
                // initialised.
                _initialised = false;
                await InitialiseSDK();
                await action();
            }
            catch (PangoSDKNotAuthorizedException)
            {
                // An unauthorised response is passed on to the caller after the logout attempt,
                // and the next call logs in again through EnsureLoggedIn.
                try
                {
                    // Only PangoSDKException from the logout is ignored, so the original
                    // unauthorised exception is always the one that is rethrown.
                    await Logout();
                }
                catch (PangoSDKException)
                {
                }
                throw;
            }
        }

        public async Task<string> Connect(ConnectInfo connectInfo)
        {
            string result = "";
            // The result is captured through the closure; on a retry _connect runs again from the
            // start, including credential and stop requests.
            await PerformWithAutoReinit(async () =>
            {
                result = await _connect(connectInfo);
            }
            , "Connect");
            return result;
        }

        private async Task<string> _connect(ConnectInfo connectInfo)
        {
            Log.Info($"processing connect request: {connectInfo.Location?.Id} | {connectInfo.Protocol}");

            await EnsureLoggedIn();

            VpnNode node;
            // No location, or the fastest-location marker, asks the SDK to choose the node through
            // OptimalLocationNode.
            if (connectInfo.Location == null || connectInfo.Location == LocationWrapper.FastestLocation())
            {
                node = new OptimalLocationNode();
            }
            else
            {
                node = (await GetLocation(connectInfo.Location)) !;
            }

            // Reached when GetLocation still finds nothing after its refresh.
            if (node == null)
            {
                throw new NullReferenceException("Failed to find location from location wrapper");
            }

            var getCredentialsRequest = new GetCredentialsRequest()
            {
                VpnNode = node,
                WithCertificate = true,
                Protocol = Converters.ToPangoProtocol(connectInfo),
                AccessToken = _accessToken,
            };

            // Credentials are fetched for the chosen node with a certificate, using the protocol
            // built from ConnectInfo by Converters.
            var credentials = await GetSDK().GetCredentialsAsync(getCredentialsRequest);

            LogAndThrowIfError(credentials, "failed to get credentials");

            // ensure the connection is stopped first
            var stopVpnResult = await GetSDK().StopVpnAsync(new StopVpnRequest()
            {
                KeepKillSwitchEnabled = false,
            });

            // Recorded before the start request, so ConnectedLocation can report it as soon as the
            // state turns Connected.
            _lastConnectedInfo = connectInfo;

            Log.Info($"operational state before connect attempt: {_lastConnectionStatus}");

            // Domain lists are sent before StartVpnAsync so the tunnel starts with the current
            // split tunnel settings.
            await ConfigureSplitTunnel(connectInfo);
            bool enableRouteViaVpn = connectInfo.SplitTunnelConfig?.Mode == SplitTunnelMode.ROUTE;
            Log.Info($"enable route via vpn = {enableRouteViaVpn}");


            // WaitConnected asks the SDK to finish the request only once the tunnel is up; a
            // non-Ok result then throws through LogAndThrowIfError.
            var connectResult = await GetSDK().StartVpnAsync(new StartVpnRequest()
            {
                Credentials = credentials.Credentials,
                WaitConnected = true,
                EnableTunnelLogging = false,
                EnablePreventIPLeak = connectInfo.EnablePreventIPLeak,
                EnableKillSwitch = connectInfo.EnableKillswitch,
                EnableRouteViaVpn = enableRouteViaVpn,
                AccessToken = _accessToken, // may not be needed
            });

            LogAndThrowIfError(connectResult, "failed to start vpn");
            Log.Info("connect request processed without errors");

            // The returned country comes from the credentials of the node actually used, which
            // matters when the optimal node was chosen.
            return credentials.Credentials.Country;
        }

        /// <summary>
        /// Both lists are sent on every connect, so the mode not in use is reset to empty; for
        /// example ROUTE with [a.com] sends bypass [] and route [a.com], and no config sends both
        /// empty.
        /// </summary>
        private async Task ConfigureSplitTunnel(ConnectInfo connectInfo)
        {
            // On platforms without netfilter support no domain lists are sent, and connect goes
            // ahead without split tunnelling.
            if (!NetFilterInstall.IsPlatformSupported())
            {
                return;
            }

            List<string> bypassDomains = new();
            List<string> routeDomains = new();

            if(connectInfo.SplitTunnelConfig?.Mode == SplitTunnelMode.ROUTE)
            {
                routeDomains.AddRange(connectInfo.SplitTunnelConfig.DomainCollection);
            }
            else if(connectInfo.SplitTunnelConfig?.Mode == SplitTunnelMode.BYPASS)
            {
                bypassDomains.AddRange(connectInfo.SplitTunnelConfig.DomainCollection);
            }

            Log.Info("bypasss domains", String.Join(", ", bypassDomains));
            Log.Info("route domains", String.Join(", ", routeDomains));

            // docs indicated the domains list needs to be set, and if enabling bypass, it has to be set to an empty request
            BypassDomainsResponse bypassResponse = await GetSDK().ConfigureBypassDomainsAsync(new BypassDomainsRequest()
            {
                UpdateBypassDomains = new UpdateBypassDomainsRequest()
                {
                    Domains = bypassDomains,
                },
                Enable = connectInfo.SplitTunnelConfig?.Mode == SplitTunnelMode.BYPASS ? new() : null
            });

            LogAndThrowIfError(bypassResponse.UpdateBypassDomains, "failed to update bypass domains");

            RouteViaVpnDomainsResponse routeViaVpnResponse = await GetSDK().ConfigureRouteViaVpnDomainsAsync(new RouteViaVpnDomainsRequest()
            {
                UpdateRouteViaVpnDomains = new UpdateRouteViaVpnDomainsRequest()
                {
                    Domains = routeDomains
                }
            });

            LogAndThrowIfError(routeViaVpnResponse.UpdateRouteViaVpnDomains, "failed to update route via vpn domains");
        }

        /// <summary>
        /// Handlers run synchronously on a thread-pool thread and must fill args.Credential before
        /// returning; with no handler the result is null.
        /// </summary>
        protected virtual async Task<JWTCredential?> OnCredentialsRequired()
        {
            RequestCredentialsEventArgs args = new RequestCredentialsEventArgs();
            await Task.Run(() =>
            {
                CredentialsRequired?.Invoke(this, args);
            });

            return args.Credential;
        }

        public LocationWrapper? ConnectedLocation()
        {
            // Returns a location only while the last known state is Connected.
            if (_lastConnectionStatus != OperationalState.Connected)
            {
                return null;
            }

            return _lastConnectedInfo?.Location;
        }

        public async Task Disconnect(DisconnectInfo? disconnectInfo)
        {
            await PerformWithAutoReinit(async () =>
            {
                await _disconnect(disconnectInfo);
            }, "Disconnect");
        }

        public async Task _disconnect(DisconnectInfo? disconnectInfo)
        {
            Log.Info("processing disconnect request");

            // When the SDK is not ready this returns without starting the host process or raising
            // any event.
            if (!SdkIsReady())
            {
                return;
            }

            var getStatusResult = await GetSDK().GetConnectionStateAsync();
            Log.Info($"operation status before stop request: {getStatusResult.OperationalState}");

            ConnectionStatus priorConnectionStatus;
            // A stop is sent only when the SDK reports Connected; without DisconnectInfo the kill
            // switch is turned off.
            if (getStatusResult.OperationalState == OperationalState.Connected)
            {
                var stopResult = await GetSDK().StopVpnAsync(new StopVpnRequest()
                {
                    KeepKillSwitchEnabled = disconnectInfo?.KeepKillSwitchEnabled ?? false,
                });
                LogAndThrowIfError(stopResult, "failed to stop vpn");
            }

            // The state is read again, so the cached state reflects what the SDK reports after the
            // stop.
            getStatusResult = await GetSDK().GetConnectionStateAsync();
            Log.Info($"connection status after stop request: {getStatusResult.OperationalState}");

            // The prior status is read from the old cached state before it is overwritten on the
            // next line.
            priorConnectionStatus = CurrentStatus;
            _lastConnectionStatus = getStatusResult.OperationalState;

            // Covers stops where the SDK sends no StateChanged event; the event is queued on the
            // thread pool and not awaited, so it can fire after this method returns.
            if (priorConnectionStatus != ConnectionStatus.Disconnected)
            {
                Task.Run(() =>
                {
                    VpnConnectionStatusChanged?.Invoke(this, CurrentStatus);
                });

                Log.Warning($"manually raising status changed event due to inconsistent sdk state");
            }

            Log.Info("disconnect request processed without errors");
        }

        public void Dispose()
        {
            if (_sdk != null)
            {
                try
                {
                    GetSDK().Dispose();
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                }
            }
            try
            {
                // Wait blocks the disposing thread until the runner has finished stopping the
                // process.
                _sdkRunner?.Stop().Wait();
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        /// <summary>
        /// Populates the unique id field trying to use the platform unique id if possible. A different value will be used in future if this is not successful
        /// </summary>
        /// <returns></returns>
        private async Task PopulateUniqueId()
        {
            // A stored id is reused unless it is the single discarded value checked below, so the
            // SDK sees the same device id across runs.
            if (Loadable<PangoIdLoadable>.Instance.UniqueId.IsNotNullOrEmpty())
            {
                var existingId = Loadable<PangoIdLoadable>.Instance.UniqueId;

                // 627... is the earliest (incorrect) id used. It is bad to change the stored id once the sdk has been initialised, so something as unique 
                // as possible needs to be used before the first initialisation.
                if (existingId != "627e3c3454bfc43eb2c0857c374466e5")
                {
                    _deviceId = existingId;
                    return;
                }
                else
                {
                    Log.Info("discarding old deviceid (627e..)");
                }
            }

            Log.Info("populating pango id");

            // get machine id
            var machineId = GetMachineGUID();
            string randInfix = "";
            if (machineId == null)
            {
                Log.Warning("machine id was null, setting to random guid");
                machineId = System.Guid.NewGuid().ToString();
                randInfix = "_rand";

            }

            // append brand name and hash
            _deviceId = Hash.MD5(_config.BrandName + "_" + machineId) + randInfix;

            // store
            await Loadable<PangoIdLoadable>.AtomicUpdateAsync(pid =>
            {
                pid.UniqueId = _deviceId;
                pid.Version = 2; // increase version to indicate sdk data has already been deleted or signalled for deletion if required
            });

            Log.Info("pango id populated without errors");
        }

        /// <summary>
        /// Returns null when reading the machine id throws, which sends PopulateUniqueId to its
        /// random GUID fallback.
        /// </summary>
        private static string? GetMachineGUID()
        {
            try
            {
                return UUID.Get();
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
            return null;
        }

        public async Task InitialiseSDK()
        {
            try
            {
                // Runs through the barrier so that calls arriving at the same time do not build
                // two SDK clients; failures are logged and rethrown.
                await _initialiseBarrier.RunAsync(_InitialiseSDK);
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }

        private async Task _InitialiseSDK()
        {
            // Returns without throwing, so callers continue and meet the uninitialised SDK later.
            if (_shuttingDown || _updating)
            {
                Log.Info("aborting sdk initialise, this process is performing software updates");
                return;
            }
            Log.Info("processing initialise sdk request");

            if (SdkIsReady())
            {
                Log.Info("sdk already initialised");
                return;
            }

            // The process must be running and the device id settled before the client is created
            // and initialised.
            await EnsurePangoProcessRunning();

            await PopulateUniqueId();

            // The old client is disposed before it is replaced, so its event handlers stop
            // reaching this wrapper.
            if (_sdk != null)
            {
                // if an sdk already exists, dispose it
                try
                {
                    GetSDK().Dispose();
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                }
            }

            var pipeOptions = PipeOptions.CreateWithFixedNaming(_config.PangoCommandPipeName, _config.PangoEventPipeName);

            if (_loggingEnabled)
            {
                Log.Info("creating pango sdk with logging");
                if (_pangoLogger == null)
                {
                    // One logger instance is kept and reused by every SDK client this wrapper
                    // creates.
                    _pangoLogger = new PangoLogger();
                }
                _sdk = new UnifiedSDK.SDK(pipeOptions, UnifiedSDK.Core.Model.Enums.MessageFormat.Standard, _pangoLogger, oneWay: true);

            }
            else
            {
                Log.Info("creating pango sdk without logging");
                _sdk = new UnifiedSDK.SDK(pipeOptions, UnifiedSDK.Core.Model.Enums.MessageFormat.Standard, oneWay: true);

            }
            // Handlers are attached to each new client, because a new instance is built on every
            // initialise.
            GetSDK().StateChanged += SDK_StatusChanged;
            GetSDK().ErrorOccurred += (s, e) =>
            {
                Log.Error($"pango sdk error: {e.Error}: {e.Message}");
                ErrorRaised?.Invoke(this, new() { Message = e.Message, Code = (int)e.Error });
            };
            GetSDK().TrafficChanged += (s, e) =>
            {
                DataTransferUpdate?.Invoke(this, new() { Rx = e.Rx, Tx = e.Tx });
            };

            // Credentials are requested here only for the carrier id; login happens separately.
            JWTCredential? credential = await OnCredentialsRequired();
            // Uses the entry assembly version, or 1.1.1 when there is no entry assembly or
            // version.
            var requestedVersion = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 1, 1);

            var initResult = await GetSDK().InitializeAsync(new()
            {
                BaseUri = PANGO_API_URI,
                CarrierId = credential?.CarrierId ?? AUTH_METHOD,
                DeviceId = _deviceId,
                DeviceName = Environment.MachineName,
                AppVersion = requestedVersion.ToString(),
            });

            LogAndThrowIfError(initResult, "failed to initialise pando sdk");

            // The task is bound to the parameterless RefreshLocations overload and is not replaced
            // on later initialises.
            if (_locationRefreshTask == null)
            {
                _locationRefreshTask = new RepeatingTask(RefreshLocations, TimeSpan.FromHours(1));
            }

            // Set last, only after InitializeAsync returned Ok, so a failure part way through
            // leaves the SDK reported as not ready.
            _initialised = true;
            Log.Info("pango sdk initialised without errors");
        }
        /// <summary>
        /// Clears _initialised as a side effect whenever the process is found stopped.
        /// </summary>
        private bool IsPangoProcessRunning()
        {
            bool ret = _sdkRunner.IsRunning();
            if (ret)
                return true;
            else
            {
                _initialised = false;
                return ret;
            }

        }
        private async Task EnsurePangoProcessRunning()
        {
            // Returns without starting the process while shutting down or updating, so teardown is
            // not undone.
            if (_shuttingDown || _updating)
            {
                Log.Info("aborting ensure pango process running check, this process is performing a software update");
                return;
            }

            if (IsPangoProcessRunning())
            {
                return;
            }

            await _sdkRunner.Start();
        }

        public async Task RefreshLocations(ConnectProtocol protocol, ConnectTransport transport)
        {
            // A throwaway fastest-location ConnectInfo is used only to feed the converter; the
            // protocol is stored even when the refresh task does not exist yet, so the first
            // refresh uses it.
            _protocolHint = Converters.ToPangoProtocol(new ConnectInfo(LocationWrapper.FastestLocation()) { Transport = transport, Protocol = protocol });

            if (_locationRefreshTask == null)
            {
                return;
            }

            await _locationRefreshTask.RunNow();
        }

        private async Task EnsureLoggedIn()
        {
            // Waits for any initialise or login already running before checking readiness, so it
            // does not start a duplicate login.
            await _initialiseBarrier.TryWaitRunningTask();
            await _loginBarrier.TryWaitRunningTask();

            // Logs in whenever the SDK is not ready or there is no token; _Login initialises the
            // SDK first when needed.
            if(!SdkIsReady() || String.IsNullOrEmpty(_accessToken))
            {
                Log.Info("calling credentials required event");
                var credential = await OnCredentialsRequired();

                // A missing credential or empty JWT throws ArgumentException instead of trying to
                // log in.
                if(credential == null || credential.Jwt.IsNullOrEmpty())
                {
                    throw new ArgumentException("jwt was null or empty");
                }

                await Login(credential);
            }
        }

        private async Task RefreshLocations()
        {
            // Serialised through the refresh barrier, so overlapping calls do not clear and refill
            // the lists at the same time.
            await _refreshLocationBarrier.TryRunAsync(_RefreshLocations);
        }
        private async Task _RefreshLocations()
        {
            Log.Info("refreshing locations");

            await EnsureLoggedIn();

            var listLocationsResult = await GetSDK().GetLocationsAsync(new GetLocationsRequest()
            {
                Protocol = _protocolHint,
                AccessToken = _accessToken,
            });

            LogAndThrowIfError(listLocationsResult, "failed to get locations");

            lock (LOCATION_LOCK)
            {
                _locations.Clear();
                _wrappedLocations.Clear();
                _customLocations.Clear();
                _locationLookup.Clear();
                _customLocationLookup.Clear();

                // Only locations whose status equals "ok" ignoring case are kept; for example "OK"
                // is kept, and null, empty or other values are dropped.
                _locations.AddRange(listLocationsResult.Locations.Where(l => l.Status.IsNotNullOrEmpty() && l.Status.Equals("ok", StringComparison.InvariantCultureIgnoreCase)));
                // Custom locations are all kept, with no status filter.
                _customLocations.AddRange(listLocationsResult.VpnCustomLocations);

                // Each wrapper's Id is the location Name, which is what _connect later passes to
                // GetLocation.
                _wrappedLocations.AddRange(_locations.Select(i => new LocationWrapper()
                {
                    Id = i.Name,
                    Description = i.Description,
                    CountryCode = i.Labels.Country,
                    City = i.Labels.City,
                }));

                // The lookups are rebuilt as new dictionaries; a duplicate Name or Location makes
                // ToDictionary throw out of the refresh.
                _locationLookup = _locations.ToDictionary(k => k.Name, v => v) ?? new();
                _customLocationLookup = _customLocations.ToDictionary(k => k.Location, v => v) ?? new();
            }

            Log.Info($"locations refreshed without errors: {_locations?.Count ?? 0} locations received");
            // Raised after the lock is released, so handlers can read Locations without blocking.
            LocationsRefreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Invoked on whatever thread the SDK raises StateChanged; it stores the raw state first so
        /// CurrentStatus maps the new value.
        /// </summary>
        private void SDK_StatusChanged(object? sender, StateChangedEventArgs e)
        {
            Log.Info($"pango sdk status changed: {e.State}");
            _lastConnectionStatus = e.State;
            VpnConnectionStatusChanged?.Invoke(this, CurrentStatus);
        }


        public async Task Login(ICredential credential)
        {
            // Serialised through the login barrier; EnsureLoggedIn waits on the same barrier
            // before deciding whether to log in.
            await _loginBarrier.TryRunAsync(async () =>
            {
                await _Login(credential);
            });
        }

        private async Task _Login(ICredential credential)
        {
            if (!SdkIsReady())
            {
                await InitialiseSDK();
            }

            Log.Info("processing login request");

            // Only JWTCredential is accepted; any other type throws before the SDK is called.
            if (credential is not JWTCredential jwtCredential)
            {
                Log.Error("received incorrect type of credential for login request");
                throw new ArgumentException("only jwt credential is accepted");
            }

            try
            {
                var loginResult = await GetSDK().LoginAsync(new()
                {
                    Method = AUTH_METHOD,
                    Token = jwtCredential.Jwt,
                });

                LogAndThrowIfError(loginResult, "failed to login to sdk");
                _accessToken = loginResult.AccessToken;
                Log.Info("sdk login ok");
            }
            catch (Exception)
            {
                AuthenticationError?.Invoke(this, EventArgs.Empty);
                throw;
            }

            Log.Info("login request processed without errors");
            LoggedIn?.Invoke(this, EventArgs.Empty);
        }

        public async Task Logout()
        {
            Log.Info("processing logout request");
            // When the SDK is not ready the token is only cleared locally, with no SDK call and no
            // LoggedOut event.
            if (!SdkIsReady())
            {
                _accessToken = null;
                return;
            }

            var logoutResult = await GetSDK().LogoutAsync(new()
            {
                AccessToken = _accessToken,
            });

            LogAndThrowIfError(logoutResult, "failed to logout of sdk");
            // The token is cleared only after an Ok response, because LogAndThrowIfError throws
            // first on failure.
            _accessToken = null;
            Log.Info("logout request processed without errors");
            LoggedOut?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Interface form of the refresh; it runs the task with whatever protocol hint is current.
        /// </summary>
        async Task ISDKWrapper.RefreshLocations()
        {
            if (_locationRefreshTask == null)
            {
                return;
            }

            await _locationRefreshTask.RunNow();
        }

        private void LogAndThrowIfError(MethodResponse response, string message)
        {
            // Any result other than Ok is logged and turned into an exception built from the
            // response.
            if (response.Result != ResponseResult.Ok)
            {
                Log.Error($"{message}: [{response.Result}]:{response.Message}");
                throw PangoSDKException.FromMethodResponse(response);
            }
        }

        public async Task UninstallThirdPartyServices()
        {
            await _sdkRunner.Uninstall();
        }

        public async Task PrepareForSoftwareUpdate()
        {
            Log.Info("preparing pango sdk for software update");
            // The flag is set before stopping so wrapped actions and initialise calls made during
            // the stop are refused.
            _updating = true;
            await GracefulStopSDK();
        }

        /// <summary>
        /// Each of the three steps has its own try block, so a failed disconnect or dispose does
        /// not skip stopping the process.
        /// </summary>
        private async Task GracefulStopSDK()
        {
            try
            {
                if (_lastConnectionStatus != OperationalState.Disconnected)
                {
                    // Calls _disconnect directly because PerformWithAutoReinit refuses to run
                    // while the shutdown or update flag is set.
                    await _disconnect(null);
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
            }

            try
            {
                _sdk?.Dispose();
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
            // Clearing both fields makes SdkIsReady false, so later calls treat the SDK as not
            // ready.
            _sdk = null;
            _initialised = false;

            try
            {
                await _sdkRunner.Stop();
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        public async Task AbortSoftwareUpdate()
        {
            Log.Info("unlocking pango sdk after aborted software update");
            // Only clears the flag; the process and SDK are started again by the next login, which
            // initialises through InitialiseSDK.
            _updating = false;
        }

        public async Task EnableKillswitch()
        {
            Log.Info("manually enabling killswitch");

            // Not wrapped in PerformWithAutoReinit; when the SDK is not ready this does nothing.
            if (!SdkIsReady())
            {
                return;
            }

            await GetSDK().EnableKillSwitchAsync();
        }

        public async Task DisableKillswitch()
        {
            await PerformWithAutoReinit(_disableKillswitch, "DisableKillswitch");
        }

        public async Task _disableKillswitch()
        {
            Log.Info("manually disabling killswitch");

            if (!SdkIsReady())
            {
                return;
            }

            await GetSDK().DisableKillSwitchAsync();
        }

        public async Task<bool> GetKillswitchState()
        {
            bool state = false;
            await PerformWithAutoReinit(async () =>
            {
                state = await _getKillswitchState();
            }, "GetKillswitchState");

            return state;
        }

        public async Task<bool> _getKillswitchState()
        {
            // Reports false when the SDK is not ready rather than starting it.
            if (!SdkIsReady())
            {
                return false;
            }

            return await GetSDK().GetKillSwitchStateAsync();
        }

        public async Task<bool> HasPreviousConnection()
        {
            if (!SdkIsReady())
            {
                return false;
            }

            // Refreshes the cached state from the SDK, for example on startup to see whether a
            // tunnel from an earlier run is still up.
            var connectionState = await GetSDK().GetConnectionStateAsync();
            _lastConnectionStatus = connectionState.OperationalState;
            Log.Info($"previous connection status = {_lastConnectionStatus}");
            return _lastConnectionStatus == OperationalState.Connected;
        }

        public async Task Shutdown()
        {
            Log.Info("processing shutdown request");
            // The flag is never cleared, so after Shutdown no wrapped action or initialise runs
            // again in this instance.
            _shuttingDown = true;
            await GracefulStopSDK();
        }
    }
}
