/*
 * Exposes the VPN features of the security service to gRPC clients as overrides of the generated
 * Vpn service base, and does no VPN work itself. Each call goes through the injected app-state
 * provider to the VPN service provider (kill switch, server lists, install), the VPN controller
 * (connect, disconnect, live usage) or the persisted user preferences and UI state. Unary calls
 * catch exceptions, log them and turn them into WasSuccessful, ErrorCode and ErrorMessage fields.
 * The two streaming calls subscribe to provider or controller events, push each change to the
 * client and unsubscribe when they end. A static handler disconnects the tunnel and lifts the kill
 * switch when the user logs out.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Ipc.Protos.Vpn;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Threading;
using Utilizr.Util;
using Utilizr.Vpn;
using VPN;
using vpn.wrapper;


namespace SecurityService.Services.Vpn;
using Log = Utilizr.Logging.Log;

public class VpnService : Ipc.Protos.Vpn.Vpn.VpnBase
{
	/// <summary>
	/// Log category passed with every log entry in this class, and also the disconnect log message
	/// for the streaming replies.
	/// </summary>
	private const string LOG_CAT = "vpn-service";

	private readonly IAppStateProvider _appStateProvider;

	/// <summary>
	/// Runs once per process before the first instance is built, so the logout handler is attached
	/// once however many service instances gRPC creates. It uses the static SSApp.AppState rather
	/// than the injected provider.
	/// </summary>
	static VpnService()
	{
		SSApp.AppState.LoggedOut += async (s, e) =>
		{
			// Disconnect and kill-switch release each have their own try block, so a failed
			// disconnect still lets the kill switch be lifted.
			try
			{
				Log.Info(LOG_CAT, "Disconnecting from vpn because user is logging out");
				await SSApp.AppState.VpnController.DisconnectAsync();
			}
			catch (Exception ex)
			{
				Log.Exception(LOG_CAT, ex);
			}

			try
			{
				Log.Info(LOG_CAT, "Disabling killswitch because user is logging out");
				SSApp.AppState.VpnServiceProvider.DisableKillSwitch(true);
			}
			catch (Exception ex)
			{
				Log.Exception(LOG_CAT, ex);
			}
		};
	}

	public VpnService(IAppStateProvider appStateProvider)
	{
		_appStateProvider = appStateProvider;
	}

    /// <summary>
    /// Failures come back to the client in the response rather than as a gRPC fault: ErrorCode
    /// defaults to -1 and the exception message is copied.
    /// </summary>
    public override async Task<KillSwitchModificationResponse> EnableKillSwitch(EnableKillSwitchRequest request, ServerCallContext context)
    {
        var result = new KillSwitchModificationResponse();
        try
        {
            await _appStateProvider.AppState.VpnServiceProvider.EnableKillSwitch();
            result.WasSuccessful = true;
        }
        catch (Exception ex)
        {
            Log.Exception(LOG_CAT, ex);
            result.WasSuccessful = false;
            result.ErrorCode = -1;
            result.ErrorMessage = ex.Message;

            // A Win32Exception replaces the generic -1 with its own error code, so the client can
            // tell which OS error occurred.
            if (ex is System.ComponentModel.Win32Exception win32)
            {
                result.ErrorCode = win32.ErrorCode;
            }
        }
        return result;
    }

    /// <summary>
    /// Same error mapping as EnableKillSwitch, except that the error code is always -1 here.
    /// </summary>
    public override async Task<KillSwitchModificationResponse> DisableKillSwitch(Empty request, ServerCallContext context)
    {
        var result = new KillSwitchModificationResponse();
        try
        {
            await _appStateProvider.AppState.VpnServiceProvider.DisableKillSwitch();
            result.WasSuccessful = true;
        }
        catch (Exception ex)
        {
            Log.Exception(LOG_CAT, ex);
            result.WasSuccessful = false;
            result.ErrorCode = -1;
            result.ErrorMessage = ex.Message;
        }
        return result;
    }

    public override async Task<GetKillSwitchStatusResponse> GetKillSwitchStatus(Empty request, ServerCallContext context)
    {
		// IsKillSwitchEngaged swallows provider errors and returns a default KillSwitchState, so
		// this line does not throw.
		var currentState = IsKillSwitchEngaged().Result;

		// Defaults to false if the provider call below throws, so a failure reads as "not
		// connected" rather than failing the call.
		bool currentlyConnected = false;
		try
		{
			currentlyConnected = await _appStateProvider.AppState.VpnServiceProvider.HasPreviousConnection();
		}
		catch (Exception ex)
		{
			Log.Exception(LOG_CAT, ex);
		}	

		return new GetKillSwitchStatusResponse{ State = currentState, IsVpnConnected = currentlyConnected };
    }

	public override async Task<Empty> RefreshServers(RefreshServersRequest request, ServerCallContext context)
	{
		// Only Hydra and OpenVPN have a transport preference; any other protocol sends Default.
		var preferredTransportLayer = request.VpnProtocol switch
		{
			VpnConnectionType.Hydra => request.HydraTransportLayerProtocol,
			VpnConnectionType.OpenVpn => request.OpenVpnTransportLayerProtocol,
			_ => TransportLayerProtocol.Default,
		};

        // Only the account's HasVpn flag is used from this DTO; it is passed through to the server
        // check below.
        var accountDetails = _appStateProvider.AppState.Account.ToGrpcDto(_appStateProvider.AppState.ApiCredentials, _appStateProvider.AppState.AddonStatus);

        await _appStateProvider.AppState.VpnServiceProvider.RequestServersCheck(request.VpnProtocol.ToPango(), preferredTransportLayer.ToPangoTransport(),
			accountDetails.HasVpn);

        return new Empty();
	}

    /// <summary>
    /// If the cached list is empty, a server check is run first with the user's saved protocol and
    /// transport, and the list is read again. Only entries with IsValidForIpc set are returned.
    /// </summary>
    public override async Task<CurrentServerListResponse> GetCurrentServerList(Empty request, ServerCallContext context)
    {
		var currentServers = _appStateProvider.AppState.VpnServiceProvider.CurrentServers();

		if (currentServers.Count < 1)
		{
			var vpnConnectionType = _appStateProvider.AppState.UserPreferences.VpnConnectionType;
			var connectTransport = vpnConnectionType.ToPangoTransport(_appStateProvider.AppState.UserPreferences);
            // Unlike RefreshServers, the VPN-access flag is passed as true here rather than taken
            // from the account.
            await _appStateProvider.AppState.VpnServiceProvider.RequestServersCheck(vpnConnectionType.ToPango(), connectTransport, true);
			currentServers = _appStateProvider.AppState.VpnServiceProvider.CurrentServers();
        }

        var response = new CurrentServerListResponse();
		response.Servers.AddRange(currentServers.Where(p => p.IsValidForIpc));

        return await Task.FromResult(response);
    }

    /// <summary>
    /// The work is synchronous, so a completed task is returned. The favourite set changes on the
    /// server id and the whole preferences object is saved.
    /// </summary>
    public override Task<SetFavoriteServerStatusResponse> SetFavoriteServerStatus(
	    SetFavoriteServerStatusRequest request, ServerCallContext context)
    {
	    var result = new SetFavoriteServerStatusResponse();
	    try
	    {
		    var prefs = _appStateProvider.AppState.UserPreferences;
		    // Older or new preference records may have no favourite set, so one is created before
		    // it is changed.
		    if (prefs.FavouritePangoServers == null)
			    prefs.FavouritePangoServers = new();

		    if (request.Server.IsFavourite)
		    {
			    _appStateProvider.AppState.UserPreferences.FavouritePangoServers.Remove(request.Server.Id); 
		    }
		    else
		    {
			    _appStateProvider.AppState.UserPreferences.FavouritePangoServers.Add(request.Server.Id);
		    }
            
		    // Saves to local storage straight away so the change survives a service restart.
		    LiteDbManager.Save(_appStateProvider.AppState.UserPreferences);

		    result.WasSuccessful = true;
	    }
	    catch (Exception ex)
	    {
		    Log.Exception(LOG_CAT, ex);
		    result.WasSuccessful = false;
		    result.ErrorCode = -1;
		    result.ErrorMessage = ex.Message;
	    }

	    return Task.FromResult(result);
    }

    /// <summary>
    /// Wraps the provider's kill-switch query so callers always get a state: on error it logs and
    /// returns a default KillSwitchState instead of throwing.
    /// </summary>
    private async Task<KillSwitchState> IsKillSwitchEngaged()
    {
        try
        {
            return await _appStateProvider.AppState.VpnServiceProvider.GetKillSwitchState();
        }
        catch (Exception ex)
        {
            Log.Exception(LOG_CAT, ex, "IsKillSwitchEngaged");
        }
        return new KillSwitchState();
    }

    public override async Task<ConnectResponse> Connect(ConnectRequest request, ServerCallContext context)
    {
        var result = new ConnectResponse();

        try
        {
            // PreConnectAttempt gets an error callback that writes into result and the current
            // kill-switch state. When it returns false, result is returned as filled in by that
            // callback.
            if (!_appStateProvider.AppState.VpnServiceProvider.PreConnectAttempt(ex =>
            {
                result.WasSuccessful = false;
                result.ErrorMessage = ex.Message;

            }, IsKillSwitchEngaged().Result))
            {
                Log.Error(LOG_CAT, "Connect failed, preconnect failed");
                return await Task.FromResult(result);
            }

            var currentConnectionType = _appStateProvider.AppState.UserPreferences.VpnConnectionType;

			var currentKillSwitchState = _appStateProvider.AppState.VpnServiceProvider.GetKillSwitchState().Result;

			var sender = new LocationWrapper()
			{
				Id = request.Server.Id,
				City = request.Server.City,
				CountryCode = request.Server.CountryCode,
				Description = request.Server.Description,
				IsBestLocation = request.Server.IsBestLocation,
            };

            // The kill switch is asked for when it is either enabled or armed. For example,
            // IsEnabled false and IsArmed true still gives EnableKillswitch true. IP-leak
            // prevention is always requested.
            var connectParams = new PangoConnectionStartParams(new ConnectInfo(sender)
            {
                Protocol = currentConnectionType.ToPango(),
                Transport = currentConnectionType.ToPangoTransport(_appStateProvider.AppState.UserPreferences),

				EnablePreventIPLeak = true,
				EnableKillswitch = currentKillSwitchState.IsEnabled || currentKillSwitchState.IsArmed
            });

			// An empty Hostname means the requested server id did not resolve to a server. The
			// exception thrown here is caught below and its localised message reaches the client.
			if (connectParams == null || string.IsNullOrEmpty(connectParams.Hostname))
			{
				Log.Info(LOG_CAT, $"Connecting has failed since server with {request.Server?.Id} has not been found");
				throw new Exception(L._("We have been unable to find the server you requested to connect to."));
			}

			result.CountryCode = await _appStateProvider.AppState.VpnController.ConnectAsync(connectParams);

            // Success is read from the controller's IsConnected after ConnectAsync, not from the
            // returned country code.
            result.WasSuccessful = _appStateProvider.AppState.VpnController.IsConnected;

            if (result.WasSuccessful)
            {
                // Remembers the last good connection: Unix timestamp, server id and country code.
                // ExistingConnectionCheck later falls back to the stored server id.
                _appStateProvider.AppState.UIState.LastConnectedVpnTimestampUtc = DateTime.UtcNow.ToUnixTimestamp();
                _appStateProvider.AppState.UIState.LastConnectedVpnServerId = connectParams.ConnectInfo.Location.Id;
                _appStateProvider.AppState.UIState.LastConnectedVpnServerCountryCode = result.CountryCode;
                LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LOG_CAT, ex);
            result.WasSuccessful = false;
            result.ErrorMessage = ex.Message;
        }

        return await Task.FromResult(result);
    }

    public override async Task<DisconnectResponse> Disconnect(DisconnectRequest request, ServerCallContext context)
    {
        var result = new DisconnectResponse();
        try
        {
            await _appStateProvider.AppState.VpnController.DisconnectAsync();
            result.WasSuccessful = true;
            // Unless the client asks to keep it, the kill switch is lifted after a successful
            // disconnect.
            if (!request.KeepKillSwitchEngaged)
            {
                try
                {
                    await _appStateProvider.AppState.VpnServiceProvider.DisableKillSwitch(true);
                }
                catch (Exception ex)
                {
                    Log.Exception(LOG_CAT, ex, "failed to disable killswitch");
                    // Error code -2 marks a kill-switch failure after a successful disconnect, so
                    // WasSuccessful stays true. -1 is kept for a failed disconnect.
                    result.ErrorCode = -2;
                    result.ErrorMessage = ex.Message;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LOG_CAT, ex);
            result.WasSuccessful = false;
            result.ErrorCode = -1;
            result.ErrorMessage = ex.Message;
        }

        return result;
    }

    public override async Task<ExistingConnectingCheckResponse> ExistingConnectionCheck(Empty request, ServerCallContext context)
    {
	    var result = new ExistingConnectingCheckResponse();
	    try
	    {
		    // With no VPN installed there can be no connection, so the check reports success with
		    // IsConnected false.
		    if (!_appStateProvider.AppState.VpnServiceProvider.IsInstalled)
		    {
			    result.IsConnected = false;
				result.WasSuccessful = true;
			    return result;
		    }

		    // When there is no previous connection, result keeps its protobuf defaults.
		    if (await _appStateProvider.AppState.VpnServiceProvider.HasPreviousConnection() == true)
		    {
			    // The host name comes from the controller first, then from the last server id
			    // saved by Connect.
			    var currentServer = _appStateProvider.AppState.VpnController.CurrentServer();

			    if (string.IsNullOrEmpty(currentServer))
			    {
				    currentServer = _appStateProvider.AppState.UIState.LastConnectedVpnServerId;
			    }

                // A previous connection with no known server is torn down and result is returned
                // with its defaults.
                if (string.IsNullOrEmpty(currentServer))
                {
	                var killswitchState = IsKillSwitchEngaged().Result;
	                if (killswitchState.IsEnabled)
	                {
						Log.Warning(LOG_CAT, "Vpn is not connected, but at least one hostname is unknown and killswitch is enabled, flushing killswitch");
	                }

	                await _appStateProvider.AppState.VpnController.DisconnectAsync();
                    return await Task.FromResult(result);
                }

                result.IsConnected = true;
			    result.HostName = currentServer;
			    result.WasSuccessful = true;
            }
        }
	    catch (Exception ex)
	    {
		    Log.Exception(LOG_CAT, ex);
		    result.WasSuccessful = false;
		    result.ErrorMessage = ex.Message;
	    }

        return await Task.FromResult(result);
    }

    /// <summary>
    /// Errors are only logged; the client always gets Empty back.
    /// </summary>
    public override async Task<Empty> RequestFreshVpnCredentials(Empty request, ServerCallContext context)
    {
        try
        {
	        await _appStateProvider.AppState.VpnServiceProvider.RequestFreshVpnCredentials();
        }
        catch (Exception ex)
        {
	        Log.Exception(LOG_CAT, ex);
        }

        return await Task.FromResult(new Empty());
    }

    public override Task StreamConnectionStatus(Empty request, IServerStreamWriter<StreamConnectionStatusResponse> responseStream, ServerCallContext context)
    {
	    using var safeReply = new SafeReply();

        // Sends one status message. Write errors and client disconnects are handled by SafeReply
        // using the log category.
        async void StreamStats(long txBytesPerSecond, long rxBytesPerSecond, long seconds, bool connected)
        {
            await safeReply.WriteResponse(context, () =>
                responseStream.WriteAsync(new StreamConnectionStatusResponse
                {
					RxBytesPerSecond = rxBytesPerSecond,
					TxBytesPerSecond= txBytesPerSecond,
	                ConnectedSeconds = seconds,
	                Connected = connected,
                }), disconnectLogMessage: LOG_CAT);
        }

        // The stream is served from a dedicated long-running task that blocks on the event until
        // the tunnel drops or the client cancels, so the gRPC call stays open while both last.
        var task = new Task(() =>
        {
	        var vpnController = _appStateProvider.AppState.VpnController;

			var mre = new System.Threading.ManualResetEventSlim(false);

			// Bandwidth and duration events both send a full snapshot of the current usage and
			// connected time.
			void OnUsageUpdated(object sender, EventArgs e)
			{
				StreamStats(vpnController.Usage.TxBytesPerSecond, vpnController.Usage.RxBytesPerSecond, (long)vpnController.ConnectedDuration.TotalSeconds, true);
			}

			void OnDisconnected(object sender, string host, Exception error, object userContext)
			{
				mre.Set();
			}

			try
	        {
		        vpnController.BandwidthUpdated += OnUsageUpdated;

		        vpnController.DurationUpdate += OnUsageUpdated;

		        vpnController.Disconnected += OnDisconnected;

		        // If the tunnel is already down, the event is set at once so the stream sends its
		        // final message and ends right away.
		        if (!vpnController.IsConnected)
		        {
					mre.Set();
		        }

		        // A client cancel also releases the wait, so the task does not outlive the call.
		        using var cancelRegistration = context.CancellationToken.Register(() => mre.Set());

		        mre.Wait();

		        // A final message with zero rates and Connected false tells the client the stream
		        // is ending.
		        StreamStats(0, 0, 0, false);
	        }
	        catch (Exception ex)
	        {
		        Log.Exception(LOG_CAT, ex);
	        }
	        finally
	        {
				// Handlers are removed in finally, so the controller keeps no reference to this
				// call's stream after it ends.
				vpnController.BandwidthUpdated -= OnUsageUpdated;

				vpnController.DurationUpdate -= OnUsageUpdated;

				vpnController.Disconnected -= OnDisconnected;
            }
        }, TaskCreationOptions.LongRunning);
        task.Start();
        return task;
    }

    public override async Task InstallProgress(InstallProgressRequest request, IServerStreamWriter<InstallProgressResponse> responseStream, ServerCallContext context)
    {
        // One response object is shared by progress updates and the ping reply, so each ping
        // resends the latest state and progress.
        var cachedResponse = new InstallProgressResponse();
        using var safeReply = new SafeReply();

        async Task UpdateProgress(VpnInstallProgressState state, double progress)
        {
            cachedResponse.Update = state;
            cachedResponse.Progress = progress;
            await safeReply.WriteResponse(context, () => responseStream.WriteAsync(cachedResponse), disconnectLogMessage: LOG_CAT);
        }

        // Event handlers are synchronous, so the write task is discarded and not awaited.
        void OnInstallProgressChanged(VpnInstallProgressState state, double progress)
        {
	        _ = UpdateProgress(state, progress);
        }

        // If a finished install was already recorded, one Done update is sent and the stream ends
        // without starting or watching an install.
        if (_appStateProvider.AppState.LastVpnInstallStatus?.Update == VpnInstallProgressState.Done)
        {
	        await UpdateProgress(_appStateProvider.AppState.LastVpnInstallStatus.Update, _appStateProvider.AppState.LastVpnInstallStatus.Progress);
	        return;
        }

        try
        {
	        try
	        {
		        // Sends the cached response through a ping reply while the install runs. It is
		        // disposed when this inner try block ends.
		        using var pingReply = SafeReply.CreateWithPingResponse(context, responseStream, () => cachedResponse, LOG_CAT);

		        _appStateProvider.AppState.VpnServiceProvider.InstallProgressChanged += OnInstallProgressChanged;

		        // An install or initialisation starts when no update status is recorded yet or
		        // when the client asks for it.
		        if (_appStateProvider.AppState.LastUpdateStatus == null || request.StartIfNotInProgress)
		        {
			        await _appStateProvider.AppState.InstallAndOrInitialisePangoVpn(true);
		        }
	        }
	        catch (ActionBarrierAlreadyRunningException)
	        {
		        Log.Info(LOG_CAT, "VPN install progress stream service-side header/ping sent to client; waiting up to 10m for install lock");
		        var mutexWaited = !global::SecurityService.Util.ServiceMutex.VpnInitializeDone.SafeWaitOne(600000, false);
		        Log.Info(LOG_CAT, $"VPN install lock wait result while streaming progress: {mutexWaited}");
		        if (_appStateProvider.AppState.VpnServiceProvider.IsInstalledAndInitialised)
		        {
			        await UpdateProgress(VpnInstallProgressState.Done, 1);
		        }
		        else
		        {
			        await UpdateProgress(VpnInstallProgressState.Error, 0);
		        }
	        }
	        catch (Exception ex)
	        {
		        Log.Exception(LOG_CAT, ex);
		        await UpdateProgress(VpnInstallProgressState.Error, 0);
	        }
        }
        finally
        {
	        // Unsubscribes on every path, including early errors, so later progress events do not
	        // write to a closed stream.
	        _appStateProvider.AppState.VpnServiceProvider.InstallProgressChanged -= OnInstallProgressChanged;
        }
    }
}
