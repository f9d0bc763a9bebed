/*
 * Drives the VPN home page by choosing one of three views. It shows setup when the add-on is owned
 * but the VPN isn't installed, the connection view when the add-on is owned or a connection is
 * active, and the splash view otherwise. It also keeps the server location list in step with
 * ServiceState. The child view models are built on first read of their properties. The selection
 * model's LocationSelected event is wired to the connection model, so picking a location connects.
 * BeforeUiShown and BeforeUiRemoved must be called in pairs, because they add and remove the
 * ServiceState handlers that call RefreshViews. Static helpers handle startup work: a server
 * refresh request, a public Wi-Fi watcher and a kill switch check.
 */
using Grpc.Core;
using Ipc.Protos.Vpn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GUI.Model;
using GUI.Util;
using GUI.View.Home;
using Ipc.Protos.SSApp;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using Vpn = Ipc.Protos.Vpn.Vpn;

namespace GUI.ViewModel.Home
{
    public class VpnViewModel : ParentViewModel, IVpnViewModel, IRestrictedViewModel, IAddonViewModel
    {
        /// <summary>
        /// Static, so one watcher is shared by all instances. Each call of ListenForPublicWifi for
        /// a paid account replaces it, and the field keeps the current watcher referenced.
        /// </summary>
        static SecurityService.Util.WifiWatcher.WifiWatcher _wifiWatcher;
        private VpnSplashViewModel _vpnSplashVM;
        private VpnConnectionViewModel _vpnConnectionVM;
        private VpnServerSelectionViewModel _vpnSelectionVM;
        private VpnSetupViewModel _vpnSetupVM;
        public bool AllowedOnFree { get; }
        public bool AllowedOnTrial { get; }
        public bool AllowedOnExpiredTrial { get; }
        public bool AllowedOnExpiredPaid { get; }

        public string AddonKey =>
            D13.J18(400);

        public string AddonRealPlanCode
        {
            get
            {
                // Without the add-on, this uses the splash model's addon plan code, falling back
                // to the backup code if either is null. With the add-on, it always uses the backup
                // code. Reading VpnSplashVM here creates the splash model if it doesn't exist yet.
                return !HasAddon ? VpnSplashVM.Addon?.RealPlanCode ?? BackupAddonRealPlanCode : BackupAddonRealPlanCode;
            }
        }

        public bool HasAddon =>
            ServiceState.Account.HasVpnAndNotExpired;

        public bool HasAddonExpired =>
            ServiceState.Account.VpnUpsellExpired;

        /// <summary>
        /// True only if an order time is stored under AddonKey and is later than now minus one day.
        /// For example, an order three hours ago passes and one from 25 hours ago fails. Both sides
        /// are compared as Unix timestamps.
        /// </summary>
        public bool HasOrderedAddonWithin24Hours =>
            ServiceState.UIState.AddonOrderedTimestampsUtc.TryGetValue(AddonKey, out var timestamp) && timestamp > DateTime.UtcNow.AddDays(-1).ToUnixTimestamp();

        private bool _showBackgroundMap;
        public bool ShowBackgroundMap
        {
            get => _showBackgroundMap;
            set
            {
                if (_showBackgroundMap == value) return;
                _showBackgroundMap = value;
                OnPropertyChanged(D13.J18(195));
            }

        }

        private LazyUI _currentView;

        public LazyUI CurrentView
        {
            get => _currentView;
            set
            {
                // Assigning the view already shown raises no change notification, so RefreshViews
                // can be called repeatedly without rebuilding bindings.
                if (Equals(_currentView, value)) return;
                _currentView = value;
                OnPropertyChanged(D13.J18(1));
            }
        }

        public VpnSplashViewModel VpnSplashVM
        {
            get { return _vpnSplashVM ??= new VpnSplashViewModel(this); }
        }

        public VpnConnectionViewModel VpnConnectionVM
        {
            get
            {
                // Reading VpnSelectionVM here creates the selection model and attaches its handler
                // first. That handler runs only later, after this field is set. The callback
                // refreshes views on the UI thread once the state drops to NOT_CONNECTED. Without
                // the add-on, that switches back to the splash view.
                return _vpnConnectionVM ??= new VpnConnectionViewModel(this, _mainWindowViewModel, VpnSelectionVM,
                    newConnectionState =>
                    {
                        if (newConnectionState == Utilizr.Vpn.ConnectionState.NOT_CONNECTED)
                        {
                            Application.Current.Dispatcher.SafeInvoke(() => RefreshViews(),
                                DispatcherPriority.Normal);
                        }
                    });
            }
        }

        public VpnServerSelectionViewModel VpnSelectionVM
        {
            get
            {
                if (_vpnSelectionVM == null)
                {
                    _vpnSelectionVM = new VpnServerSelectionViewModel(this);
                    // The handler is attached once, when the model is created. The lightbox is
                    // closed before connecting to the chosen location.
                    _vpnSelectionVM.LocationSelected += (location) =>
                    {
                        Log.Info(LogCat, D13.J18(14642) + location.Server.Id);
                        _mainWindowViewModel.CloseLightBox();
                        VpnConnectionVM.ConnectOrChangeLocation(location);
                    };
                }

                return _vpnSelectionVM;
            }
        }

        public VpnSetupViewModel VpnSetupVM
        {
            get { return _vpnSetupVM ??= new VpnSetupViewModel(this); }
        }

        /// <summary>
        /// The three views are built once in the constructor. LazyUI delays creating each control,
        /// and the factories read the lazy view model properties, so no child model exists until
        /// its view is built.
        /// </summary>
        private readonly LazyUI _splashView;
        private readonly LazyUI _connectionView;
        private readonly LazyUI _setupView;
        public GUI.Util.SS_URL_ORIGIN Origin { get; } = GUI.Util.SS_URL_ORIGIN.VPN_SPLASH_VIEW;
        public string InAppPurchaseBackgroundSvg { get; } = D13.J18(8472);

        public List<ServerLocation> Locations
        {
            get => _locations;
            set
            {
                if (Equals(_locations, value)) return;
                _locations = value;
                OnPropertyChanged(D13.J18(2329));
            }
        }
        /// <summary>
        /// Starts as an empty list, so bindings don't see null before the first successful refresh.
        /// </summary>
        private List<ServerLocation> _locations = new List<ServerLocation>();
        private readonly MainWindowViewModel _mainWindowViewModel;
        public VpnFlyoutMenuViewModel FlyoutMenuViewModel { get; }

        private static string BackupAddonRealPlanCode
        {
            get
            {
                // The two listed brands get a different plan code. Every other brand gets the same
                // value as AddonKey.
                return Loadable<Brand.Config>.Instance.BrandID is not (Brand.BrandID.INCOGNITO or Brand.BrandID.AVG) ? D13.J18(400) : D13.J18(1138);
            }
        }

        public VpnViewModel(MainWindowViewModel mainViewModel, VpnFlyoutMenuViewModel flyoutMenuViewModel)
        {
            _mainWindowViewModel = mainViewModel;
            FlyoutMenuViewModel = flyoutMenuViewModel;
            _splashView = new LazyUI(() => new VpnSplash { DataContext = VpnSplashVM });
            _connectionView = new LazyUI(() => new VpnConnection { DataContext = VpnConnectionVM }, null, null, null);
            _setupView = new LazyUI(() => new VpnSetup { DataContext = VpnSetupVM });
        }

        public static void RequestNewServersForSelectedProtocols()
        {
            try
            {
                // The call is not awaited, so this method returns before the refresh finishes. The
                // try block only sees exceptions thrown while starting the call.
                IpcClients.InvokeAsync<Vpn.VpnClient>(async vpnClient =>
                {
                    // Sends the current VPN protocol and the Hydra and OpenVPN transport choices,
                    // all read from the user's VPN preferences.
                    await vpnClient.RefreshServersAsync(new RefreshServersRequest
                    {
                        VpnProtocol = ServiceState.UserPreferences.Vpn.VpnConnectionProtocol,
                        HydraTransportLayerProtocol = ServiceState.UserPreferences.Vpn.HydraProtocol,
                        OpenVpnTransportLayerProtocol = ServiceState.UserPreferences.Vpn.OpenVpnProtocol
                    });
                });
            }
            catch (Exception ex)
            {
                Log.Exception(D13.J18(1430), ex, D13.J18(35));
            }
        }

        public void BeforeUiShown()
        {
            // Refreshes first so the page is current when shown, then subscribes. Calling this
            // twice without BeforeUiRemoved in between would attach each handler twice.
            RefreshViews();
            ServiceState.VpnLocationsUpdated += ServiceState_VpnLocationsUpdated;
            ServiceState.AccountUpdated += ServiceState_AccountUpdated;
        }

        public void BeforeUiRemoved()
        {
            ServiceState.VpnLocationsUpdated -= ServiceState_VpnLocationsUpdated;
            ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
        }

        /// <summary>
        /// The account argument is unused; RefreshViews reads ServiceState directly.
        /// </summary>
        private void ServiceState_AccountUpdated(Ipc.Protos.SSApp.Account account)
        {
            RefreshViews();
        }

        private void ServiceState_VpnLocationsUpdated(object sender, EventArgs e)
        {
            RefreshViews();
        }

        public static void ListenForPublicWifi(MainWindowViewModel mainVm)
        {
            // Paid status is checked once, at call time. For free accounts no watcher is created
            // at all.
            if (!ServiceState.Account.IsPaid)
                return;

            try
            {
                _wifiWatcher = new SecurityService.Util.WifiWatcher.WifiWatcher();
                _wifiWatcher.ConnectionDetected += (s, e) =>
                {
                    // Secure connections are ignored. For an insecure one, users with an unexpired
                    // VPN are auto-connected, and everyone else sees a public Wi-Fi notification.
                    if (e.SecureConnection) return;

                    if (ServiceState.Account.HasVpnAndNotExpired)
                    {
                        Application.Current.Dispatcher.SafeInvoke(() =>
                                mainVm.HomeViewModel.VpnFlyoutMenuViewModel.VpnViewModel.VpnConnectionVM.AutoConnect(),
                            DispatcherPriority.Normal);
                    }
                    else
                    {
                        mainVm.Notifications.ShowPublicWifiDetected();
                    }
                };
            }
            catch (Exception ex)
            {
                Log.Exception(D13.J18(2160), ex, D13.J18(35));
            }
        }

        public static async Task CheckForKillSwitchEnabledWarning(MainWindowViewModel mainVm)
        {
            try
            {
                // Reads the kill switch state through the settings VpnViewModel, which is a
                // different class from this one.
                var resp = await GUI.ViewModel.Settings.VpnViewModel.GetKillSwitchState();

                // A null response or null state ends the check with no warning.
                if (resp?.State == null) return;
                // The cases work out as follows. Kill switch on and no VPN connection gives the
                // startup warning. An existing connection, whatever the kill switch state, is
                // handed to HandleExistingConnection. Kill switch off and no connection does
                // nothing.
                if (resp.State.IsEnabled && !resp.IsVpnConnected)
                {
                    Application.Current.Dispatcher.SafeInvoke(
                        () => mainVm.Notifications.ShowVpnKillSwitchEnabledStartupWarning(false),
                        DispatcherPriority.Normal);
                }
                
                if (resp.IsVpnConnected)
                {
                    Log.Info(D13.J18(1430), D13.J18(14643));
                    Application.Current.Dispatcher.SafeInvoke(() => mainVm.HomeViewModel.VpnFlyoutMenuViewModel.VpnViewModel.VpnConnectionVM.HandleExistingConnection(), DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(D13.J18(14644), ex, D13.J18(14645));
            }
        }

        public void RefreshViews(bool vpnJustInstalled = false)
        {
            // Passing vpnJustInstalled true skips the setup view even while
            // ServiceState.IsVpnInstalled still reads false.
            if (!ServiceState.IsVpnInstalled && HasAddon && !vpnJustInstalled)
            {
                VpnSetupVM.CheckProgress();
                ShowBackgroundMap = false;
                CurrentView = _setupView;
            }
            else
            {
                // Reads the field, not the property, so the connection model isn't created just to
                // ask whether it's connected. For example, without the add-on the splash view
                // shows, unless an existing connection model reports connected.
                CurrentView = (HasAddon || (_vpnConnectionVM != null && _vpnConnectionVM.IsConnected)) ? _connectionView : _splashView;
                ShowBackgroundMap = true;
            }

            // Locations are refreshed on every call, whichever view was chosen.
            RefreshLocations();
        }

        /// <summary>
        /// Limits automatic server requests to one per run of empty lists. The first empty refresh
        /// sends the request and sets the flag, and later empty refreshes only log. A non-empty
        /// list clears the flag, so a later empty list can ask again.
        /// </summary>
        private bool _forcedServerRefresh = false;
        public void RefreshLocations()
        {
            if (ServiceState.VpnLocations == null || ServiceState.VpnLocations.Count < 1)
            {
                Log.Warning(D13.J18(14646) + _forcedServerRefresh);

                if (!_forcedServerRefresh)
                {
                    _forcedServerRefresh = true;

                    try
                    {
                        RequestNewServersForSelectedProtocols();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex, D13.J18(35));
                    }
                }
                return;
            }

            _forcedServerRefresh = false;
            // ToList makes a new list each time, so the Locations setter's Equals check, which
            // compares references, always sees a change and raises the notification.
            Locations = ServiceState.VpnLocations.ToList();
            // The selection model refreshes its own locations after Locations is set; reading it
            // creates the model if needed.
            VpnSelectionVM.RefreshLocations();
        }

        public void ShowInAppUpgrade()
        {
            // Passes this instance as the add-on view model, together with the fixed
            // VPN_SPLASH_VIEW origin.
            _mainWindowViewModel.ShowInAppPurchaseWindow(this, Origin);
        }

        public void ShowPremiumFeatureUpgrade(GUI.Util.SS_URL_ORIGIN origin)
        {
            // The analytics view name comes from the flyout's menu item, and the origin is the one
            // the caller passed in.
            WebLinks.LoginToWebsiteAsync(
                new WebAnalyticsInfo(
                    userInitiated: true,
                    SS_URL.TOTALVPN_DASHBOARD,
                    view: FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                    source: D13.J18(14567)),
                origin,
                GUI.Util.SS_URL_ACTION.NONE);
        }

        public void ShowAddonExpired()
        {
            _mainWindowViewModel.ShowAddonExpired(this);
        }

        public void ShowOrderPending()
        {
            _mainWindowViewModel.ShowAddonOrderPendingWindow(this);
        }

        public void SuccessfulAddonPurchaseHook()
        {
            // Only the setup model's progress is checked here; the visible view changes on a later
            // RefreshViews.
            VpnSetupVM.CheckProgress();
        }
    }
}
