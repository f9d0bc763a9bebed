using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GUI.Util;
using GUI.ViewModel.Account;
using GUI.ViewModel.Home;
using GUI.ViewModel.Inbox;
using GUI.ViewModel.Navigation;
using GUI.ViewModel.Settings;
using GUI.ViewModel.Store;
using GUI.ViewModel.Windows;
using GUI.Windows;
using Ipc.Protos.SSApp;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Model;
using Utilizr.WPF.Util;

namespace GUI.ViewModel
{
    /// <summary>
    /// The view model of the main window: owns the pages of the navigation bar, the light box,
    /// the tray icon and the notifications, and opens the app's other windows.
    /// </summary>
    public partial class MainWindowViewModel : ParentViewModel
    {
        private const string LogCat = "MainWindowViewModel";

        private static readonly object SINGLETON_LOCK = new object();
        private static MainWindowViewModel _instance;

        public static bool SingletonCreated => _instance != null;

        /// <summary>
        /// The one main window view model; created on first use, on the UI thread.
        /// </summary>
        public static MainWindowViewModel Instance
        {
            get
            {
                lock (SINGLETON_LOCK)
                {
                    return _instance ??= new MainWindowViewModel();
                }
            }
        }

        /// <summary>
        /// Raised after the UI theme was applied.
        /// </summary>
        public static event Action ThemeUpdated;

        public event Action AppNowReady;
        public event Action<WindowState> WindowStateChanged;
        public event Action<bool> WindowVisibilityChanged;

        public TrayIcon TrayIcon { get; }
        public NotificationHelper Notifications { get; }
        public LaunchingViewModel LaunchingViewModel { get; }

        public HomeViewModel HomeViewModel { get; private set; }
        public SettingsViewModel SettingsViewModel { get; private set; }
        public StoreViewModel StoreViewModel { get; private set; }
        public InboxViewModel InboxViewModel { get; private set; }
        public AccountViewModel AccountViewModel { get; private set; }
        public OnboardingScanViewModel OnboardingScanViewModel { get; private set; }

        /// <summary>
        /// The buttons of the navigation bar, in order.
        /// </summary>
        public List<INavigationBarButton> RootButtons { get; private set; }

        private INavigationBarButton _activeNavigationButton;

        /// <summary>
        /// The button whose page is shown; a change runs the old button's BeforeUiRemoved and the
        /// new one's BeforeUiShown.
        /// </summary>
        public INavigationBarButton ActiveNavigationButton
        {
            get => _activeNavigationButton;
            set
            {
                if (_activeNavigationButton == value)
                    return;
                _activeNavigationButton?.BeforeUiRemoved?.Invoke();
                _activeNavigationButton = value;
                value?.BeforeUiShown?.Invoke();
                OnPropertyChanged(nameof(ActiveNavigationButton));
            }
        }
        public INavigationBarFlyoutMenuItem ActiveNavigationFlyoutMenuItem { get; set; }
        public LazyUI CurrentView { get; set; }
        public bool IsNavigationBarEnabled { get; set; } = true;

        /// <summary>
        /// A page that covers the navigation while it is set (setup, repair, update, licence,
        /// complete-your-setup); null shows the navigation and its current view.
        /// </summary>
        public LazyUI FullPageView { get; set; }
        public bool HasFullPageView => FullPageView != null;

        public LightBoxInfo CurrentLightBox { get; set; }

        public bool IsAppReady { get; private set; }

        /// <summary>
        /// While true the window shows the connection to the service being made.
        /// </summary>
        public bool IsLaunching => !IsAppReady;
        public bool IsAppUpdateInProgress { get; set; }
        public bool IsInRepairMode { get; private set; }
        public bool IsOnboardingScanInProgress => OnboardingScanViewModel?.UiState == OnboardingScanViewModel.OnboardingScanState.Scanning && !OnboardingScanViewModel.IsComplete;

        private bool _isMainWindowVisible;
        public bool IsMainWindowVisible
        {
            get => _isMainWindowVisible;
            set
            {
                if (_isMainWindowVisible == value)
                    return;
                _isMainWindowVisible = value;
                Application.Current?.Dispatcher.SafeInvoke(() =>
                {
                    var window = Application.Current.MainWindow;
                    if (window == null)
                        return;
                    if (value)
                        window.Show();
                    else
                        window.Hide();
                });
                OnPropertyChanged(nameof(IsMainWindowVisible));
            }
        }

        private MainWindowViewModel()
        {
            _instance = this;
            TrayIcon = new TrayIcon(this);
            Notifications = new NotificationHelper(this);
            LaunchingViewModel = new LaunchingViewModel(OnServiceConnected);
        }

        /// <summary>
        /// Runs once the service answers: builds the pages, shows the first one and tells the
        /// window the app is ready.
        /// </summary>
        private void OnServiceConnected()
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                try
                {
                    HomeViewModel = new HomeViewModel(this);
                    SettingsViewModel = new SettingsViewModel(this);
                    StoreViewModel = new StoreViewModel(this);
                    InboxViewModel = new InboxViewModel(this);
                    AccountViewModel = new AccountViewModel(this);
                    OnboardingScanViewModel = new OnboardingScanViewModel(this);
                    InitialSetupViewModel.Complete += OnInitialSetupComplete;
                    LoginViewModel.Complete += (startOnboardingScan, reason, isDifferentUser, browserShouldHaveLoginCookie) =>
                    {
                        _loginWindow?.Close();
                        OnInitialSetupComplete(startOnboardingScan, reason, isDifferentUser, browserShouldHaveLoginCookie);
                    };
                    IpcClients.AntivirusBroken += (s, e) => EnterAvEngineRepairMode(false, null, "AntivirusBroken");
                    IpcClients.AntivirusRepaired += (s, e) => ExitAvEngineRepairMode();
                    IpcClients.AntivirusRepairedRebootNeeded += (s, e) => Notifications.ShowRebootNeededForAvEngine(ServiceState.Antivirus.AvEngineRemovedForAppUpdate);
                    IpcClients.AutoAppUpdateStarted += (s, e) => ShowAppUpdateUi(false);

                    RootButtons = new INavigationBarButtonProvider[] { HomeViewModel, StoreViewModel, InboxViewModel, SettingsViewModel, AccountViewModel }
                        .Select(p => p.NavigationBarButton)
                        .Where(p => p != null)
                        .ToList();
                    for (int i = 0; i < RootButtons.Count; i++)
                        RootButtons[i].Index = i;

                    if (ServiceState.IsAvEngineRepairRequired)
                        EnterAvEngineRepairMode(false, null, "Startup");
                    else if (!ServiceState.IsLoggedIn || !ServiceState.IsAvEngineInstalledAndReady)
                        FullPageView = new LazyUI(() => new View.InitialSetup { DataContext = new InitialSetupViewModel(this) });
                    else
                        UpdateView(false, HomeViewModel, HomeViewModel.StatusFlyoutMenuViewModel);

                    IsAppReady = true;
                    AppNowReady?.Invoke();
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "Failed to set up the main window");
                }
            });
        }

        /// <summary>
        /// Once setup or login ends, the browser extension sync window opens when the browser
        /// should hold the login cookie. In repair mode the repair page stays; otherwise the
        /// onboarding scan runs in place of the setup page when asked for (its results page goes
        /// home when done), or home is shown.
        /// </summary>
        private void OnInitialSetupComplete(bool startOnboardingScan, GUI.Model.OnboardingScanStartReason? reason, bool isDifferentUser, bool browserShouldHaveLoginCookie)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                if (browserShouldHaveLoginCookie)
                {
                    var syncWindow = new BrowserExtensionSyncWindow();
                    var syncViewModel = new BrowserExtensionSyncViewModel(syncWindow);
                    syncWindow.DataContext = syncViewModel;
                    syncWindow.Closed += (s, e) => syncViewModel.Dispose();
                    ShowWindow(syncWindow, false);
                }
                if (IsInRepairMode)
                    return;
                if (!startOnboardingScan)
                {
                    UpdateView(true, HomeViewModel, HomeViewModel.StatusFlyoutMenuViewModel);
                    return;
                }
                IsNavigationBarEnabled = false;
                FullPageView = new LazyUI(() => new View.Home.OnboardingScan { DataContext = OnboardingScanViewModel });
                _ = OnboardingScanViewModel.StartScan();
            });
        }

        /// <summary>
        /// Shows the page of a flyout menu item and makes its navigation button the active one.
        /// </summary>
        public void UpdateView<T>(bool updateNavigationBar, INavigationBarButtonProvider navBarButtonProvider, INavigationBarFlyoutMenuItemProvider<T> navBarFlyoutMenuItemProvider)
            where T : INavigationBarFlyoutMenuItem
        {
            INavigationBarFlyoutMenuItem menuItem = navBarFlyoutMenuItemProvider == null ? null : navBarFlyoutMenuItemProvider.NavigationBarMenuItem;
            UpdateView(updateNavigationBar, navBarButtonProvider, menuItem);
        }

        /// <summary>
        /// Shows a flyout menu item's page under the given navigation button; without an item, the
        /// button's current item is shown.
        /// </summary>
        public void UpdateView(bool updateNavigationBar, INavigationBarButtonProvider navBarButtonProvider, INavigationBarFlyoutMenuItem navBarFlyoutMenuItem)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                FullPageView = null;
                if (navBarButtonProvider?.NavigationBarButton != null)
                    ActiveNavigationButton = navBarButtonProvider.NavigationBarButton;

                var menuItem = navBarFlyoutMenuItem ?? ActiveNavigationButton?.FlyoutMenu?.ActiveMenuItem;
                if (menuItem != null)
                {
                    ActiveNavigationButton?.FlyoutMenu?.SetActiveMenuItem(menuItem);
                    ActiveNavigationFlyoutMenuItem = menuItem;
                }

                Log.Info(LogCat, $"View changed (navigation bar updated: {updateNavigationBar}) to {menuItem?.GetType().Name}");
            });
        }

        /// <summary>
        /// Leaves any full page and shows the status page.
        /// </summary>
        public void ShowStatus(bool userInitiated)
        {
            UpdateView(userInitiated, HomeViewModel, HomeViewModel.StatusFlyoutMenuViewModel);
        }

        public void UpdateNavigationBarButtonEnableState(bool isEnabled)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                IsNavigationBarEnabled = isEnabled;
                RootButtons?.ForEach(p => p.IsEnabled = isEnabled);
            });
        }

        /// <summary>
        /// Shows the main window, restores it when minimised and brings it to the front. Unless
        /// forced, nothing opens before the app is ready.
        /// </summary>
        public void OpenWindowAndBringIntoFocus(object parameter = null, bool force = false)
        {
            if (!force && !IsAppReady)
                return;

            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var window = Application.Current.MainWindow;
                if (window == null)
                    return;

                IsMainWindowVisible = true;
                window.Show();
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
                window.Topmost = true;
                window.Topmost = false;
                window.Focus();
            });
        }

        public void RaiseWindowStateChanged(WindowState windowState)
        {
            WindowStateChanged?.Invoke(windowState);
        }

        public void RaiseWindowVisibilityChanged(bool isVisible)
        {
            _isMainWindowVisible = isVisible;
            WindowVisibilityChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// Raises ThemeUpdated for a theme set (null takes the one cached for the GUI); a change
        /// Windows reports matters only to the Automatic theme.
        /// </summary>
        public static void SetUiTheme(UITheme? theme, bool fromSystemChange)
        {
            try
            {
                UITheme requested = theme ?? (UITheme)(int)Utilizr.Util.Loadable<SecurityService.SSApp.CachedSettings>.Instance.Theme;
                if (fromSystemChange && requested != UITheme.Automatic)
                    return;

                Application.Current?.Dispatcher.SafeInvoke(() => ThemeUpdated?.Invoke());
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "Failed to set the UI theme");
            }
        }

        /// <summary>
        /// True when the foreground window covers its whole screen (a game or a video), so that
        /// notifications stay quiet.
        /// </summary>
        public bool HasDetectedFullScreenApp()
        {
            return NativeMethods.IsForegroundWindowFullScreen();
        }
    }
}
