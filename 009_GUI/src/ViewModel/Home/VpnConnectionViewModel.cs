/*
 * Runs the home screen's VPN connection panel. It holds the current connection state and derives
 * from it the pulse-button colour, the titles and descriptions, and the traffic and duration text.
 * Connect and Disconnect call the VPN service over IPC and record metrics. Both move the state
 * through Connecting or Disconnecting, checking and setting it under a shared lock. A successful
 * connect, or an existing tunnel that is taken over at startup, starts a status stream that feeds
 * byte rates and duration until the service reports the tunnel is down, then shows a disconnected
 * notification. View commands and AutoConnect all go through ConnectOrChangeLocation or Connect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.Vpn;

using GUI.ViewModel.Settings;
using GUI.ViewModel.Windows;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;
using Utilizr.Logging;
using Utilizr.Vpn;

namespace GUI.ViewModel.Home;

public class VpnConnectionViewModel : ParentViewModel
{
    private ConnectionState _vpnState;
    public ConnectionState VpnState
    {
        get => _vpnState;
        set
        {
            // An unchanged value returns here, so the notifications and the hook below fire only
            // on real transitions.
            if (_vpnState == value) return;
            // The shared IsConnected flag is rewritten on every transition, while HasConnected is
            // only ever set to true here and never cleared by this class.
            GUI.Util.VpnState.Instance.IsConnected = value == ConnectionState.Connected;
            if(value == ConnectionState.Connected) GUI.Util.VpnState.Instance.HasConnected = true;
            _vpnState = value;
            OnPropertyChanged(nameof(VpnStatusColour));
            OnPropertyChanged(nameof(ConnectionTitle));
            OnPropertyChanged(nameof(IsChangingState));
            OnPropertyChanged(nameof(IsDisconnected));
            OnPropertyChanged(nameof(ConnectionDescription));
            OnPropertyChanged(nameof(IsConnected));
            OnPropertyChanged(nameof(SelectLocationButtonText));
            OnPropertyChanged(nameof(PulseButtonNarratorDescription));
            OnPropertyChanged(nameof(VpnState));
            // Any route to Disconnected (a user disconnect, a failed connect, or the stream
            // ending) clears the auto-connect flag so AutoConnect can fire again. It also zeroes
            // the counters, so the panel shows 00:00:00 and zero traffic.
            if (value == ConnectionState.Disconnected)
            {
                _isAutoConnect = false;
                DurationSeconds = 0;
                RxBytesPerSecond = 0;
                TxBytesPerSecond = 0;
            }
            // The hook runs last, after the field, the shared flags and the counters are updated,
            // so it sees consistent values. This includes the Disconnected set from catch blocks.
            _connectionStateChangeHook?.Invoke(value);
        }
    }

    public Controls.PulseButtonColour VpnStatusColour
    {
        get
        {
            switch (VpnState)
            {
                case ConnectionState.Disconnected: return Controls.PulseButtonColour.Red;
                case ConnectionState.Connected: return Controls.PulseButtonColour.Green;
                // Connecting and Disconnecting both fall through to Orange.
                default: return Controls.PulseButtonColour.Orange;
            }
        }
    }

    public Utilizr.Globalisation.ITranslatable ConnectionTitle
    {
        get
        {
            switch (VpnState)
            {
                case ConnectionState.Disconnected: return L._I(Strings.ConnectionTitleDisconnected);
                case ConnectionState.Connecting: return L._I(Strings.ConnectionTitleConnecting);
                case ConnectionState.Connected: return L._I(Strings.ConnectionTitleConnected);
                case ConnectionState.Disconnecting: return L._I(Strings.ConnectionTitleDisconnecting);
            }
            // Only reached for an enum value other than the four handled above.
            return string.Empty.WrapAsTranslatable();
        }
    }

    public Utilizr.Globalisation.ITranslatable ConnectionDescription
    {
        get
        {
            // During a transition the selected location supplies its own text. With no location
            // selected, the text is empty.
            if (IsChangingState) return SelectedLocation?.StateChangingText ?? string.Empty.WrapAsTranslatable();
            var status = IsConnected ? Strings.ConnectedStatus : Strings.DisconnectedStatus;
            var fmtArg0 = Strings.DescriptionArgStart;
            // The connected or disconnected status is wrapped in its start and end markers and
            // passed as the middle format argument, between the argument start and end strings.
            var fmtArg1 = Strings.DescriptionStatusStart + status + Strings.DescriptionStatusEnd;
            var fmtArg2 = Strings.DescriptionArgEnd;
            return IsConnected
                ? L._I(Strings.ConnectionDescriptionConnected, () => L.Args(fmtArg0, fmtArg1, fmtArg2))
                : L._I(Strings.ConnectionDescriptionDisconnected, () => L.Args(fmtArg0, fmtArg1, fmtArg2));
        }
    }


    private long _txBytesPerSecond;
    public long TxBytesPerSecond
    {
        get => _txBytesPerSecond;
        private set
        {
            if (_txBytesPerSecond == value) return;
            _txBytesPerSecond = value;
            OnPropertyChanged(nameof(TxFormatted));
            OnPropertyChanged(nameof(TxBytesPerSecond));
        }
    }
    public string TxFormatted
    {
        // Multiplying by 8 turns bytes into bits before formatting; for example, 1,250 bytes per
        // second becomes 10,000.
        get { return (TxBytesPerSecond * 8).ToBandwidthString(2); }
    }

    private long _rxBytesPerSecond;
    public long RxBytesPerSecond
    {
        get => _rxBytesPerSecond;
        private set
        {
            if (_rxBytesPerSecond == value) return;
            _rxBytesPerSecond = value;
            OnPropertyChanged(nameof(RxFormatted));
            OnPropertyChanged(nameof(RxBytesPerSecond));
        }
    }
    public string RxFormatted
    {
        get { return (RxBytesPerSecond * 8).ToBandwidthString(2); }
    }



    private long _durationSeconds;
    public long DurationSeconds
    {
        get => _durationSeconds;
        // The setters are private: only the status stream and the reset on Disconnected write
        // these counters.
        private set
        {
            if(_durationSeconds == value) return;
            _durationSeconds = value;
            OnPropertyChanged(nameof(DurationFormatted));
            OnPropertyChanged(nameof(DurationSeconds));
        }
    }

    public string DurationFormatted
    {
        get
        {
            var timeSpan = TimeSpan.FromSeconds(DurationSeconds);

            // For example, 90,061 seconds is at least one day and gives days 1 then 01, 01, 01.
            // The value 3,725 seconds takes the else branch and gives 01, 02, 05, joined by the
            // time separator.
            if(timeSpan.TotalDays >= 1)
            {
                return $"{timeSpan.Days.ToString(Strings.DaysFormat)}{Strings.TimeSeparator}{timeSpan.Hours:D2}{Strings.TimeSeparator}{timeSpan.Minutes:D2}{Strings.TimeSeparator}{timeSpan.Seconds:D2}";
            }
            else
            {
                return $"{timeSpan.Hours:D2}{Strings.TimeSeparator}{timeSpan.Minutes:D2}{Strings.TimeSeparator}{timeSpan.Seconds:D2}";
            }
        }
    }

    private IServerLocationInstance _selectedLocation;
    public IServerLocationInstance SelectedLocation
    {
        get => _selectedLocation;
        set
        {
            // Assigning an equal location raises no notification, so the description is not
            // refreshed in that case.
            if(Equals(_selectedLocation, value)) return;
            _selectedLocation = value;
            OnPropertyChanged(nameof(ConnectionDescription));
            OnPropertyChanged(nameof(SelectedLocation));
        }
    }

    public System.Windows.Input.ICommand SelectLocationCommand { get; }

    public System.Windows.Input.ICommand ConnectFastestCommand { get; }

    public System.Windows.Input.ICommand PulseButtonButtonClickedCommand { get; }



    public Utilizr.Globalisation.ITranslatable FastestConnectionButtonText { get; } = L._I(Strings.FastestConnectionText);

    public Utilizr.Globalisation.ITranslatable SelectLocationButtonText
    {
        get
        {
            // Before a connection exists the button offers to select a location; while connected
            // it offers to change it.
            if (!IsConnected) return L._I(Strings.SelectLocationText);
            return L._I(Strings.ChangeLocationText);
        }
    }

    public Utilizr.Globalisation.ITranslatable PulseButtonNarratorDescription
    {
        get
        {
            switch(VpnState)
            {
                case ConnectionState.Disconnected: return L._I(Strings.PulseButtonDisconnectedNarration);
                case ConnectionState.Connected: return L._I(Strings.PulseButtonConnectedNarration);
            }
            // Connecting and Disconnecting have no narration text, so the narrator gets null while
            // the state changes.
            return null;
        }
    }
    public bool IsConnected => VpnState == ConnectionState.Connected;
    public bool IsChangingState => VpnState == ConnectionState.Connecting || VpnState == ConnectionState.Disconnecting;
    public bool IsDisconnected => VpnState == ConnectionState.Disconnected;
    public delegate void ConnectionStateChangedDelegate(ConnectionState newState);
    public ConnectionStateChangedDelegate ConnectionStateChanged;

    /// <summary>
    /// Guards the check-then-set of Connecting and Disconnecting, so two overlapping Connect calls
    /// cannot both get past the Disconnected check.
    /// </summary>
    private readonly object STATE_LOCK = new object();
    private readonly ConnectionStateChangedDelegate _connectionStateChangeHook;
    private readonly VpnViewModel _vpnViewModel;
    private readonly MainWindowViewModel _mainWindowViewModel;
    private readonly VpnServerSelectionViewModel _vpnServerSelectionViewModel;
    private readonly Utilizr.WPF.Util.LazyUI _selectionUI;
    /// <summary>
    /// Set by AutoConnect to block repeat attempts; the VpnState setter clears it on Disconnected.
    /// </summary>
    private bool _isAutoConnect;
    /// <summary>
    /// Together with _lastServerIdOnConnectionAttempt, this lets a failed connect report whether it
    /// repeats the previous error on the same server.
    /// </summary>
    private string _lastErrorMessage;
    private string _lastServerIdOnConnectionAttempt;
    public VpnConnectionViewModel(
        VpnViewModel vpnViewModel,
        MainWindowViewModel mainViewModel,
        VpnServerSelectionViewModel selectionViewModel,
        ConnectionStateChangedDelegate connectionStateChangedHook
    )
    {
        _vpnViewModel = vpnViewModel;
        _mainWindowViewModel = mainViewModel;
        _vpnServerSelectionViewModel = selectionViewModel;
        _connectionStateChangeHook = connectionStateChangedHook;


        SelectLocationCommand = new Utilizr.WPF.RelayCommand(SelectLocation);
        ConnectFastestCommand = new Utilizr.WPF.RelayCommand(ConnectToFastest);
        PulseButtonButtonClickedCommand = new Utilizr.WPF.RelayCommand(VpnStatusButtonClicked);
        // The server selector control is built from this factory, bound to the VPN view model's
        // selection view model, and shown as a lightbox by SelectLocation.
        _selectionUI = new Utilizr.WPF.Util.LazyUI(
            lazyUiInit: () => new GUI.Controls.VpnServerSelector
            {
                DataContext = _vpnViewModel.VpnSelectionVM
            }
        );

        // On a locale change, the text properties are re-raised so bindings re-read them, and the
        // selected location is told to refresh its own cached text.
        Utilizr.Globalisation.L.LocaleChanged += (s,e) =>
        {
            OnPropertyChanged(nameof(ConnectionTitle));
            OnPropertyChanged(nameof(ConnectionDescription));
            OnPropertyChanged(nameof(TxFormatted));
            OnPropertyChanged(nameof(RxFormatted));
            OnPropertyChanged(nameof(DurationFormatted));
            OnPropertyChanged("NewServersAvailableBannerText");
            OnPropertyChanged(nameof(IsConnected));
            OnPropertyChanged(nameof(IsChangingState));
            SelectedLocation?.InvalidateLocale();
        };
    }

    private void SelectLocation (object parameter = null)
    {
        // With no locations loaded, a fresh server list is requested, but the lightbox still opens
        // straight away.
        if (_vpnViewModel.Locations.Count < 1)
        {
            VpnViewModel.RequestNewServersForSelectedProtocols();
        }
        // The search is cleared, the current location preselected and the list scrolled to the
        // top, so the picker always opens in the same starting state.
        _vpnServerSelectionViewModel.SearchTerm = null;
        _vpnServerSelectionViewModel.SelectedLocation = SelectedLocation;
        _vpnServerSelectionViewModel.ResetScrollToTop = true;
        _mainWindowViewModel.CurrentLightBox = new Utilizr.WPF.Model.LightBoxInfo(this._selectionUI.Value);
    }

    /// <summary>
    /// The command overload counts a click as user initiated; AutoConnect calls the bool overload
    /// with false.
    /// </summary>
    private void ConnectToFastest (object parameter = null) => ConnectToFastest(true);

    private void ConnectToFastest(bool isUserInitiated)
    {
        var fastestLocation = _vpnServerSelectionViewModel.FastestLocation;
        // Skips only when already Connected to this same instance, since == on the interface
        // compares references. While Connecting, or when connected elsewhere, it carries on and
        // reconnects.
        if (SelectedLocation != null && SelectedLocation == fastestLocation && VpnState == ConnectionState.Connected)
        {
            Log.Info(LogCat, Strings.AlreadyConnectedToFastest);
            return;
        }

        ConnectOrChangeLocation(fastestLocation, isUserInitiated);
    }

    /// <summary>
    /// Being async void, callers cannot await or observe failures. A null location is logged and
    /// ignored before anything changes.
    /// </summary>
    public async void ConnectOrChangeLocation(IServerLocationInstance serverLocation, bool userInitiated = true)
    {
        if (serverLocation == null)
        {
            Log.Error(LogCat, Strings.NoServerLocation);
            return;
        }

        if (userInitiated)
        {
            // Only user initiated connections should trigger verification.
            IpcClients.InvokeAsync<Ipc.Protos.SSApp.SSApp.SSAppClient>(async (ssAppClient) =>
            {
                await ssAppClient.TriggerVerifyLinkEmailNotificationAsync(new Google.Protobuf.WellKnownTypes.Empty());
            });
        }

        // Any state other than Disconnected, including Connecting, is torn down first. The kill
        // switch stays engaged only for switches that are not user initiated. The shared flag
        // records who asked, and the disconnect metric and notification read it later.
        if (VpnState != ConnectionState.Disconnected)
        {
            GUI.Util.VpnState.Instance.UserRequestedDisconnect = userInitiated;
            Log.Info(LogCat, Strings.ChangingLocationFrom + SelectedLocation?.Server?.Id + Strings.ChangingLocationTo + serverLocation.Server.Id);
            await Disconnect(!userInitiated);
        }
        // If Disconnect failed and restored the earlier state, Connect returns at its own state
        // check without acting.
        Connect(serverLocation, userInitiated);
    }

    private void VpnStatusButtonClicked (object parameter = null)
    {
        // Clicks during a transition are ignored, so a second request cannot overlap one that is
        // running.
        if (IsChangingState) return;

        // Should only be clickable from main UI after user accept so don't need go via login.
        if (IsConnected)
        {
            UserRequestedDisconnect();
            return;
        }

        if (IsDisconnected)
        {
            if (SelectedLocation != null)
            {
                Connect(SelectedLocation, true);
                return;
            }

            // The null parameter routes to the command overload, so this fallback to the fastest
            // server counts as user initiated.
            ConnectToFastest(null);
        }
    }

    private IServerLocationInstance _serverLocationWhenConnectRequested;

    public async void Connect(IServerLocationInstance serverLocation, bool userInitiated)
    {
        // Recorded before the restriction check, so even a refused attempt changes which location
        // the disconnect notification later names.
        _serverLocationWhenConnectRequested = serverLocation;

        //For consistency, always do restructed config checks
        if (!UserEnvironment.CanPreformRestrictionCheck(_vpnViewModel, false))
        {
            return;
        }
        // The check and the move to Connecting are atomic under the lock, and the shared state is
        // reset for the new attempt inside the same lock.
        lock (STATE_LOCK)
        {
            if (VpnState != ConnectionState.Disconnected) return;
            VpnState = ConnectionState.Connecting;
            GUI.Util.VpnState.Instance.ResetForNewConnectionAttempt();
        }

        try
        {
            SelectedLocation = serverLocation;
            var props = new Dictionary<string, object>
            {
                { "is-manual", userInitiated },
                { "server-id", serverLocation.Server.Id }
            };
            // Changing server clears the remembered error, so is-duplicate only compares failures
            // on the same server.
            if (_lastServerIdOnConnectionAttempt != serverLocation.Server.Id)
            {
                _lastErrorMessage = null;
            }

            _lastServerIdOnConnectionAttempt = serverLocation.Server.Id;
            metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(Strings.MetricCategoryVpn, Strings.MetricActionConnection, Strings.MetricConnectAttempt, Strings.VpnTag, additionalProperties: props));
            var connectResp = await IpcClients.InvokeAsync<Ipc.Protos.Vpn.Vpn.VpnClient, ConnectResponse>(async (vpnClient) =>
            {
                return await vpnClient.ConnectAsync(new
                    ConnectRequest { Server = serverLocation.Server });
            });
            // On success, a best-location entry learns its country code from the response. The
            // status stream is then started without being awaited, so it runs in the background
            // while the notification and metric are sent.
            if (connectResp.WasSuccessful)
            {
                if (_serverLocationWhenConnectRequested.Server.IsBestLocation)
                {
                    _serverLocationWhenConnectRequested.Server.UpdateCountryCode(connectResp.CountryCode);
                }
                VpnState = ConnectionState.Connected;
                StreamConnectionUpdates();
                _mainWindowViewModel.Notifications.ShowVpnConnected(serverLocation.Server.DisplayName.Translation, userInitiated);
                metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(Strings.MetricCategoryVpn, Strings.MetricActionConnection, Strings.MetricConnectSuccess, Strings.VpnTag, additionalProperties: props));
                _lastErrorMessage = null;
            }
            else
            {
                VpnState = ConnectionState.Disconnected;
                _mainWindowViewModel.Notifications.ShowVpnConnectFailure(connectResp.ErrorMessage, userInitiated);
                // For example, two failures in a row on one server with the same message give true
                // on the second; a different message gives false.
                props["is-duplicate"] = _lastErrorMessage == connectResp.ErrorMessage;
                _lastErrorMessage = connectResp.ErrorMessage;
                metric_geezer.MetricGeezer.Send(p => p.OnInternalFeatureError("97fed9fb-26bf-4fd3-b6b7-be0397ebd3aa", Strings.MetricCategoryVpn, Strings.MetricConnectFailure, props));
            }
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e, Strings.VpnTag);
            // Any exception, including an IPC failure, returns the state to Disconnected so a
            // later Connect is not blocked by its state check.
            VpnState = ConnectionState.Disconnected;
        }
    }

    private async void UserRequestedDisconnect()
    {
        // Get before we disconnect.. as cleared on disconnect
        var cachedConnectedSeconds = DurationSeconds;

        GUI.Util.VpnState.Instance.UserRequestedDisconnect = true;
        await Disconnect(false);

        // The rating window is offered only when the disconnect really finished and the session
        // lasted at least 300 seconds; a 299-second session does not qualify.
        if (VpnState == ConnectionState.Disconnected
            && cachedConnectedSeconds >= 300 // at least 5 mins
            && ServiceState.UIState.ShowVpnAddonRatingWindow)
        {
            _mainWindowViewModel.ShowRateUsWindow(false, false, ReviewAppSource.Vpn);
        }
    }

    private IServerLocationInstance _serverLocationWhenDisconnectRequested;
    /// <summary>
    /// The state is captured before the lock so a failure can restore it. An attempt while already
    /// Disconnecting returns at once, but one from Disconnected still calls the service. A failed
    /// response is turned into an exception so it takes the same restore path.
    /// </summary>
    public async Task Disconnect(bool keepKillSwitchEngaged = true)
    {
        var originalState = VpnState;
        lock (STATE_LOCK)
        {
            if(VpnState == ConnectionState.Disconnecting) return;
            VpnState = ConnectionState.Disconnecting;
        }

        try
        {
            // Snapshots the location being left, so the notification after the stream ends names
            // it even if a new Connect overwrites the connect-time field first.
            _serverLocationWhenDisconnectRequested = _serverLocationWhenConnectRequested;

            // Read before the call because reaching Disconnected zeroes DurationSeconds.
            var cachedConnectedSeconds = DurationSeconds;
            var disconnectResp = await IpcClients.InvokeAsync<Ipc.Protos.Vpn.Vpn.VpnClient, DisconnectResponse>(async (vpnClient) =>
            {
                return await vpnClient.DisconnectAsync(new DisconnectRequest
                {
                    KeepKillSwitchEngaged = keepKillSwitchEngaged
                });
            });

            if (disconnectResp.WasSuccessful)
            {
                VpnState = ConnectionState.Disconnected;
                var props = new Dictionary<string, object>(2)
                {
                    { "duration-seconds", cachedConnectedSeconds },
                    { "is-manual", GUI.Util.VpnState.Instance.UserRequestedDisconnect }
                };
                metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(Strings.MetricCategoryVpn, Strings.MetricActionConnection, Strings.MetricDisconnect, Strings.VpnTag, additionalProperties: props));
                return;
            }

            throw new Exception($"{disconnectResp.ErrorCode} - {disconnectResp.ErrorMessage}");
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e, Strings.VpnTag);
            VpnState = originalState;
        }
    }

    /// <summary>
    /// Takes over a tunnel the service already has, typically at startup. A failed check or an
    /// unmatched host name leads to a disconnect that keeps the kill switch engaged. A match is
    /// marked Connected and streamed directly, with no Connect metrics or connected notification.
    /// </summary>
    public async Task HandleExistingConnection()
    {
        try
        {
            var response = await IpcClients.InvokeAsync<Ipc.Protos.Vpn.Vpn.VpnClient, ExistingConnectingCheckResponse>(async (vpnClient) =>
            {
                return await vpnClient.ExistingConnectionCheckAsync(new Empty());
            });
            if (!response.WasSuccessful)
            {
                Log.Error(LogCat, Strings.ExistingConnectionCheckFailed + response.ErrorMessage);
                Disconnect(true);
                return;
            }

            // A refresh is requested when the list is missing or empty; the lookup below uses
            // whatever RawLocations holds afterwards.
            if (_vpnServerSelectionViewModel.RawLocations == null || _vpnServerSelectionViewModel.RawLocations.Count < 1)
            {
                _vpnViewModel.RefreshLocations();
            }

            IServerLocationInstance location = null;
            if (_vpnServerSelectionViewModel.RawLocations != null)
            {
                var allLocations = _vpnServerSelectionViewModel.RawLocations;
                if (!string.IsNullOrEmpty(response.HostName))
                {
                    // The fastest entry matches only when its id equals the host name ignoring
                    // case. Otherwise the first location whose id contains the host name, compared
                    // case-sensitively, is taken, and ids that are null never match.
                    location = response.HostName.Equals(_vpnServerSelectionViewModel.FastestLocation?.Server.Id, StringComparison.OrdinalIgnoreCase)
                        ? _vpnServerSelectionViewModel.FastestLocation
                        : allLocations.FirstOrDefault(p => p.Server.Id?.Contains(response.HostName) ?? false);
                }
            }
            else
            {
                Log.Warning(LogCat, Strings.NoLocationsLoaded);
            }

            if (location == null)
            {
                Log.Info(LogCat, Strings.ExistingConnectionLocationNotFound);
                Disconnect(true);
                return;
            }

            Log.Info(LogCat, Strings.ExistingConnectionFound + location.Server.Id + Strings.ExistingConnectionFoundSuffix);
            if (location.Server.IsBestLocation)
            {
                // A best-location entry gets the country code saved from the last connection,
                // since this path has no connect response to read it from.
                location.Server.UpdateCountryCode(ServiceState.UIState.LastConnectedVpnCountryCode);
            }
            SelectedLocation = location;
            VpnState = ConnectionState.Connected;
            StreamConnectionUpdates();
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e, Strings.VpnTag);
        }
    }

    /// <summary>
    /// Each update overwrites the rates and the duration. The loop ends when an update reports the
    /// tunnel is down, which sets Disconnected, or when the stream closes. After that, a
    /// disconnected notification is shown only if the state really is Disconnected, naming the
    /// disconnect snapshot or else the connect location. The snapshot is cleared each time.
    /// </summary>
    private async Task StreamConnectionUpdates()
    {
        try
        {
            await IpcClients.InvokeAsync<Ipc.Protos.Vpn.Vpn.VpnClient>(async (vpnClient) =>
            {
                var streamCall = vpnClient.StreamConnectionStatus(new Empty());
                await foreach(var update in streamCall.ResponseStream.ReadAllAsync())
                {
                    RxBytesPerSecond = update.RxBytesPerSecond;
                    TxBytesPerSecond = update.TxBytesPerSecond;
                    DurationSeconds = update.ConnectedSeconds;
                    if (!update.Connected)
                    {
                        VpnState = ConnectionState.Disconnected;
                        break;
                    }
                }
            });

            var disconnectServer = _serverLocationWhenDisconnectRequested ?? _serverLocationWhenConnectRequested;
            _serverLocationWhenDisconnectRequested = null;
            if (disconnectServer != null && VpnState == ConnectionState.Disconnected)
            {
                // The kill-switch tray is shown only for disconnects the user did not request
                // while the kill switch is enabled; a missing kill-switch state counts as
                // disabled.
                var showKillSwitchTray = !GUI.Util.VpnState.Instance.UserRequestedDisconnect
                                         && ((await Settings.VpnViewModel.GetKillSwitchState())?.State.IsEnabled ?? false);
                _mainWindowViewModel.Notifications.ShowVpnDisconnected(disconnectServer.Server.DisplayName.Translation, showKillSwitchTray, GUI.Util.VpnState.Instance.UserRequestedDisconnect);
            }
        }
        catch (Exception e)
        {
            Log.Exception(LogCat, e, Strings.VpnTag);
        }
    }

    private readonly object AUTO_CONNECT_LOCK = new();
    /// <summary>
    /// The preference, account, state, flag and location checks, and setting the flag, all happen
    /// under the lock, so overlapping triggers start at most one attempt until the state returns to
    /// Disconnected. The connect itself runs outside the lock and is not user initiated, so no
    /// verification email is triggered.
    /// </summary>
    internal void AutoConnect()
    {
        lock (AUTO_CONNECT_LOCK)
        {
            if(!ServiceState.UserPreferences.Vpn.EnableVpnAutoConnectOnUnsecuredWifi) return;
            if (!ServiceState.Account.HasVpnAndNotExpired) return;

            if (VpnState != ConnectionState.Disconnected) return;

            if (_isAutoConnect) return;
            // A null location list and an empty one are treated the same way: no auto-connect.
            if (_vpnViewModel.Locations?.Any() != true) return;
            _isAutoConnect = true;
        }
        ConnectToFastest(false);
    }
}
