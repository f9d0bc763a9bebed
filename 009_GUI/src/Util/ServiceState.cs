/*
 * Keeps a client-side cache of the app state held by the background services, fetched over gRPC
 * through IpcClients. RefreshState pulls a whole snapshot. The On* handlers receive pushed
 * updates, store the new value and then raise the matching event. Every event is raised from a
 * delegate passed to the application Dispatcher's SafeInvoke. Antivirus partial updates (enable
 * state, versions, scan overview) need a full antivirus state to patch; when none is cached, one
 * is requested asynchronously and the event is raised afterwards. Language and theme changes are
 * also written to the on-disk CachedSettings.
 */
using Ipc.Protos.Antivirus;
using Utilizr.Util;
using Utilizr.Logging;
using Utilizr.Globalisation;
using Utilizr.WPF.Extension;
using Antivirus = Ipc.Protos.Antivirus.Antivirus;
using static SecurityService.SSApp;

namespace GUI.Util;

/// <summary>
/// Holds a client side in memory state of the SSApp states from across the services
/// Caller should use the readonly properties to read the state, and subscribe to events to be notified when the state changes
/// State only refreshed by callers calling RefreshState()
/// </summary>
static class ServiceState
{
    /// <summary>
    /// Evaluates to "GUI:ServiceState", the category used for every log line written here except
    /// the one in the version-info handler.
    /// </summary>
    static readonly string _logCat = $"{nameof(GUI)}:{nameof(ServiceState)}";

    /// <summary>
    /// Single lock shared by every property. Each getter and setter takes it on its own, so a run
    /// of sets such as the one in RefreshState is not atomic: a reader can see the new IsLoggedIn
    /// alongside the old Account. The lock covers only reading or replacing a reference, not the
    /// members of the object it returns.
    /// </summary>
    static readonly object READ_WRITE_LOCK = new();

    /// <summary>
    /// Setters are private, so these values change only through RefreshState and the handlers
    /// below; outside callers can only read.
    /// </summary>
    public static bool IsLoggedIn { get { lock (READ_WRITE_LOCK) { return _isLoggedIn; } } private set { lock (READ_WRITE_LOCK) { _isLoggedIn = value; } } }
    public static string IetfLanguage { get { lock (READ_WRITE_LOCK) { return _ietfLanguage; } } private set { lock (READ_WRITE_LOCK) { _ietfLanguage = value; } } }
    public static bool IsAvEngineInstalledAndReady { get { lock (READ_WRITE_LOCK) { return _isAvEngineInstalledAndReady; } } private set { lock (READ_WRITE_LOCK) { _isAvEngineInstalledAndReady = value; } } }
    public static bool IsAvEngineRepairRequired { get { lock (READ_WRITE_LOCK) { return _isAvEngineRepairRequired; } } private set { lock (READ_WRITE_LOCK) { _isAvEngineRepairRequired = value; } } }
    public static bool IsVpnInstalled { get { lock (READ_WRITE_LOCK) { return _isVpnInstalled; } } private set { lock (READ_WRITE_LOCK) { _isVpnInstalled = value; } } }
    public static AntivirusFullState? Antivirus { get { lock (READ_WRITE_LOCK) { return _antivirus; } } private set { lock (READ_WRITE_LOCK) { _antivirus = value; } } }
    public static Ipc.Protos.SSApp.Account? Account { get { lock (READ_WRITE_LOCK) { return _account; } } private set { lock (READ_WRITE_LOCK) { _account = value; } } }
    public static Ipc.Protos.SSApp.UIState? UIState { get { lock (READ_WRITE_LOCK) { return _uiState; } } private set { lock (READ_WRITE_LOCK) { _uiState = value; } } }
    public static Ipc.Protos.SSApp.UserPreferences? UserPreferences { get { lock (READ_WRITE_LOCK) { return _userPreferences; } } private set { lock (READ_WRITE_LOCK) { _userPreferences = value; } } }
    public static System.Collections.ObjectModel.ReadOnlyCollection<Ipc.Protos.Vpn.ServerLocation>? VpnLocations { get { lock (READ_WRITE_LOCK) { return _vpnLocations; } } private set { lock (READ_WRITE_LOCK) { _vpnLocations = value; } } }
    public static Ipc.Protos.SSApp.ScheduledScanTarget? ScheduledFullSystemScan { get { lock (READ_WRITE_LOCK) { return _scheduledFullSystemScan; } } private set { lock (READ_WRITE_LOCK) { _scheduledFullSystemScan = value; } } }
    public static bool IsInGameMode { get { lock (READ_WRITE_LOCK) { return _isInGameMode; } } private set { lock (READ_WRITE_LOCK) { _isInGameMode = value; } } }

    /// <summary>
    /// Backing fields hold the default false or null until the first RefreshState or matching
    /// handler runs, so readers must allow for null before that.
    /// </summary>
    public static bool _isLoggedIn;
    static string? _ietfLanguage;
    static bool _isAvEngineInstalledAndReady;
    static bool _isAvEngineRepairRequired;
    static bool _isVpnInstalled;
    static AntivirusFullState? _antivirus;
    static Ipc.Protos.SSApp.Account? _account;
    static Ipc.Protos.SSApp.UIState? _uiState;
    static Ipc.Protos.SSApp.UserPreferences? _userPreferences;
    static System.Collections.ObjectModel.ReadOnlyCollection<Ipc.Protos.Vpn.ServerLocation>? _vpnLocations;
    static Ipc.Protos.SSApp.ScheduledScanTarget? _scheduledFullSystemScan;
    static bool _isInGameMode;

    /// <summary>
    /// Signatures for the events below; most pass the new value so handlers need not read the
    /// properties back.
    /// </summary>
    public delegate void AccountUpdatedDelegate(Ipc.Protos.SSApp.Account account);
    public delegate void LoggedInDelegate(bool wasSignUp, Ipc.Protos.SSApp.Account account);
    public delegate void LoggedOutDelegate(bool wasUserInitiated);
    public delegate void AntivirusComponentEnableInvalidatedDelegate(bool newValue);
    public delegate void AntivirusEnableStateInvalidatedDelegate(AntivirusEnableState state);
    public delegate void AntivirusFullStateInvalidateDelegate(AntivirusFullState state);
    public delegate void AntivirusVersionInfoInvalidatedDelegate(AntivirusVersionInfo state);
    public delegate void AntivirusScanOverviewInvalidatedDelegate(AntivirusScanOverview state);
    public delegate void GameModeStateChangedDelegate(bool isInGameMode);
    public delegate void ScheduledScanDueDelegate(bool wasMissed);
    public delegate void UiStateUpdatedDelegate(Ipc.Protos.SSApp.UIState uiState);
    public delegate void UserPreferencesUpdatedDelegate(Ipc.Protos.SSApp.UserPreferences userPreferences);

    /// <summary>
    /// RefreshState raises none of these events, so subscribers learn of a snapshot refresh only by
    /// reading the properties again.
    /// </summary>
    public static event LoggedInDelegate? LoggedIn;
    public static event LoggedOutDelegate? LoggedOut;
    public static event AccountUpdatedDelegate? AccountUpdated;
    public static event AccountUpdatedDelegate? AccountUpgradedToPaid;
    public static event AccountUpdatedDelegate? AccountReactivated;
    public static event AccountUpdatedDelegate? AccountTypeChanged;
    public static event AccountUpdatedDelegate? AccountSwitchedFreeToTrial;
    public static event AccountUpdatedDelegate? DeviceLicenced;
    public static event AccountUpdatedDelegate? AccountExpired;
    public static event ScheduledScanDueDelegate? ScheduledQuickScanDue;
    public static event ScheduledScanDueDelegate? ScheduledFullSystemScanDue;
    public static event ScheduledScanDueDelegate? ScheduledCleanUpScanDue;
    public static event EventHandler? ScheduledAntivirusScanTargetInvalidated;
    public static event EventHandler? VpnLocationsUpdated;
    public static event AntivirusEnableStateInvalidatedDelegate? AntivirusEnableStateInvalidated;
    public static event AntivirusVersionInfoInvalidatedDelegate? AntivirusVersionInfoInvalidated;
    public static event AntivirusScanOverviewInvalidatedDelegate? AntivirusScanOverviewInvalidated;
    public static event AntivirusFullStateInvalidateDelegate? AntivirusFullStateInvalidated;
    public static event AntivirusComponentEnableInvalidatedDelegate? RealtimeStateChanged;
    public static event AntivirusComponentEnableInvalidatedDelegate? WebShieldStateChanged;
    public static event GameModeStateChangedDelegate? GameModeStateChanged;
    public static event UiStateUpdatedDelegate? UiStateUpdated;
    public static event UserPreferencesUpdatedDelegate? UserPreferencesUpdated;

    /// <summary>
    /// Gets the latest state from the services
    /// DO NOT call this from the prompt dispatcher otherwise the gRPC client communication will hang and throw an error
    /// </summary>
    internal static void RefreshState(bool forceApiRefresh = false)
    {
        // The lambda runs the GetAppState call and then copies each response field into the cache;
        // UserSid falls back to an empty string when UserEnvironment.UserSID is null.
        IpcClients.Invoke<Ipc.Protos.SSApp.SSApp.SSAppClient>(async ssAppClient =>
        {
            Ipc.Protos.SSApp.AppStateResponse response = await ssAppClient.GetAppStateAsync(new Ipc.Protos.SSApp.AppStateRequest() { ForceApiRefresh = forceApiRefresh, UserSid = UserEnvironment.UserSID ?? string.Empty });

            // If signing in for the first time, update the analytics properties so (re)activation events are automatically tagged with the correct licence state and postcode.
            // The analytics sdk is in this dll, so update the anlaytics from here.
            // We only need to do this on the initial state, because if a change is made to the account until next launch it is tagged by the analytics sdk at the time.
            if (IsLoggedIn == false && response.IsLoggedIn == true)
            {
                SecurityService.Util.AnalyticsHelper.SetUserStatus(response.IsLoggedIn, response.Account);
            }

            // Must come after the login check above: that check compares the cached value before
            // it is overwritten. Example: cached false and response true updates analytics once;
            // on the next refresh both are true and it is skipped.
            IsLoggedIn = response.IsLoggedIn;
            IetfLanguage = response.Language.IetfLanguage;
            // The two MibeRex flags from the response map onto the engine-ready and
            // repair-required properties.
            IsAvEngineInstalledAndReady = response.IsMibeRexInstalledAndRepairNotNeeded;
            IsAvEngineRepairRequired = response.IsMibeRexInstalledAndRepairNeeded;
            IsVpnInstalled = response.IsVpnInstalled;
            Account = response.Account;
            UIState = response.UiState;
            UserPreferences = response.UserPreferences;
            // Replacing the whole antivirus state here means later partial antivirus updates find
            // a non-null Antivirus and skip the re-request path.
            Antivirus = response.AntivirusState;
            ScheduledFullSystemScan = response.AntivirusScheduledScan;
        });

        Log.Info(_logCat, "State refreshed");
    }

    internal static void OnLoggedOut(Ipc.Protos.SSApp.LogoutResponse loggedOut)
    {
        // Set before dispatching so LoggedOut handlers already read false. Account is not cleared
        // and keeps its last value.
        IsLoggedIn = false;
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
        {
            SecurityService.Util.AnalyticsHelper.SetUserStatus(false, null);
            LoggedOut?.Invoke(loggedOut.WasUserInitiated);
        });
    }

    internal static void OnLoginOrSignUp(Ipc.Protos.SSApp.LoginSignupResponse loginSignupResponse)
    {
        // A failed response leaves every cached value unchanged and raises no event; a null Error
        // is logged as "unexpected".
        if (loginSignupResponse.Success == false)
        {
            Log.Error(_logCat, $"Error logging in or signing up, error: {loginSignupResponse.Error ?? "unexpected"}");
            return;
        }

        // Both values are stored before dispatching so the analytics call and LoggedIn handlers
        // read the new login state and account.
        IsLoggedIn = true;
        Account = loginSignupResponse.Account;
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
        {
            // IsLoggedIn and Account are read when the dispatcher runs this lambda, not when it
            // was queued, so a later update in between would be the one reported.
            SecurityService.Util.AnalyticsHelper.SetUserStatus(IsLoggedIn, Account);
            LoggedIn?.Invoke(loginSignupResponse.WasSignUp, loginSignupResponse.Account);
        });
    }

    internal static void OnAccountUpdated(Ipc.Protos.SSApp.AccountUpdate accountDataUpdated)
    {
        // Stored before dispatching, so every handler below can read the new account through the
        // Account property as well.
        Account = accountDataUpdated.Account;
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
        {
            SecurityService.Util.AnalyticsHelper.SetUserStatus(IsLoggedIn, Account);

            // Each update type is tested separately, so one update that lists several types raises
            // several specific events in this fixed order. Any() means a type repeated in the list
            // still raises its event once.
            if (accountDataUpdated.UpdateType.Any(p => p == Ipc.Protos.SSApp.AccountUpdateType.AccountReactivated))
            {
                AccountUpgradedToPaid?.Invoke(accountDataUpdated.Account);
            }

            if (accountDataUpdated.UpdateType.Any(p => p == Ipc.Protos.SSApp.AccountUpdateType.AccountReactivated))
            {
                AccountReactivated?.Invoke(accountDataUpdated.Account);
            }

            if (accountDataUpdated.UpdateType.Any(p => p == Ipc.Protos.SSApp.AccountUpdateType.AccountTypeChanged))
            {
                AccountTypeChanged?.Invoke(accountDataUpdated.Account);
            }

            if (accountDataUpdated.UpdateType.Any(p => p == Ipc.Protos.SSApp.AccountUpdateType.AccountSwitchedFreeToTrial))
            {
                AccountSwitchedFreeToTrial?.Invoke(accountDataUpdated.Account);
            }

            if (accountDataUpdated.UpdateType.Any(p => p == Ipc.Protos.SSApp.AccountUpdateType.DeviceLicenced))
            {
                DeviceLicenced?.Invoke(accountDataUpdated.Account);
            }

            if (accountDataUpdated.UpdateType.Any(p => p == Ipc.Protos.SSApp.AccountUpdateType.AccountExpired))
            {
                AccountExpired?.Invoke(accountDataUpdated.Account);
            }

            // Raised last and unconditionally, even when UpdateType is empty, so it suits handlers
            // that only need to know the account changed.
            AccountUpdated?.Invoke(accountDataUpdated.Account);
        });
    }

    internal static void OnScheduledScanDue(Ipc.Protos.SSApp.ScheduledScanDue response)
    {
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
        {
            // Clean-up scans raise only their own event and return before the stored full-scan
            // targets are touched.
            if (response.ScanType == Ipc.Protos.SSApp.ScheduleScanType.CleanUpScan)
            {
                ScheduledCleanUpScanDue?.Invoke(response.WasMissed);
                return;
            }

            // Only a full due scan overwrites the stored full-scan targets, before its event is
            // raised.
            if (response.ScanType == Ipc.Protos.SSApp.ScheduleScanType.FullSystemScan)
            {
                // The setter runs inside the dispatcher lambda, so ScheduledFullSystemScan changes
                // only when the dispatcher runs it, not when this method returns.
                ScheduledFullSystemScan = response.Targets;
            }
            // Every type other than AntivirusScan reaching here raises the full-system event. For
            // example, FullSystemScan stores its targets and then raises
            // ScheduledFullSystemScanDue with WasMissed.
            if (response.ScanType == Ipc.Protos.SSApp.ScheduleScanType.AntivirusScan)
            {
                ScheduledQuickScanDue?.Invoke(response.WasMissed);
            }
            else
            {
                ScheduledFullSystemScanDue?.Invoke(response.WasMissed);
            }
        });
    }

    /// <summary>
    /// Carries no payload; subscribers are expected to read ScheduledFullSystemScan for the current
    /// targets.
    /// </summary>
    internal static void OnScheduleScanTargetsInvalidated()
    {
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
        {
            ScheduledAntivirusScanTargetInvalidated?.Invoke(null, EventArgs.Empty);
        });
    }

    internal static void OnScheduledScanTargetUpdated(Ipc.Protos.SSApp.ScheduledScanTarget scheduledScanTargetChanged)
    {
        // Targets for any other scan type are dropped: nothing is stored and no event is raised.
        if (scheduledScanTargetChanged.ScanType != Ipc.Protos.SSApp.ScheduleScanType.FullSystemScan)
        {
            return;
        }

        ScheduledFullSystemScan = scheduledScanTargetChanged;
        // The targets are stored first so that handlers of the invalidation event read the new
        // value.
        OnScheduleScanTargetsInvalidated();
    }

    internal static void OnLanguageChanged(Ipc.Protos.SSApp.CurrentLanguage languageChanged)
    {
        // Stored before logging and dispatching, so the log line and the queued call both use the
        // new tag.
        IetfLanguage = languageChanged.IetfLanguage;
        Log.Info(_logCat, $"Ietf language changed to '{IetfLanguage}'");

        // Queued on the dispatcher, so it may run after this method has returned and after the
        // cached settings write below.
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() => { L.SetLanguage(IetfLanguage); });

        // Update cached settings:
        UpdateCachedSettings(languageChanged.IetfLanguage, null);
    }

    internal static void OnThemeChanged(Ipc.Protos.SSApp.UITheme newTheme)
    {
        Log.Info(_logCat, $"Received UITheme update: {newTheme}");

        // Before the first refresh UserPreferences is null, and the theme is then only applied and
        // cached. Otherwise the existing object is changed in place, outside the lock, and
        // UserPreferencesUpdated is not raised.
        if (UserPreferences is not null)
        {
            UserPreferences.UiTheme = newTheme;
        }

        GUI.ViewModel.MainWindowViewModel.SetUiTheme(newTheme, false);

        // Write theme to cache - unfortunately this is the theme requested, and maybe not applied.
        UpdateCachedSettings(null, newTheme);
    }

    /// <summary>
    /// Reads from disk and then saves to cached settings if a value is given.
    /// </summary>
    internal static void UpdateCachedSettings(string? ietfLanguageTag, Ipc.Protos.SSApp.UITheme? theme)
    {
        // Any failure is logged and swallowed, so the language or theme handlers that call this
        // carry on regardless.
        try
        {
            // Reloading first means the save writes the current disk values back, changing only
            // the field that was given. A null or empty language tag and a null theme both leave
            // their stored values as they are.
            Loadable<CachedSettings>.ReloadInstance();
            if (!string.IsNullOrEmpty(ietfLanguageTag))
            {
                CachedSettings.Instance.Language = ietfLanguageTag;
            }
            if (theme.HasValue)
            {
                // Maps the IPC theme onto the local-disk enum. Light and Dark map directly; any
                // other value, such as an automatic or unrecognised one, becomes Automatic.
                CachedSettings.Instance.Theme = theme switch
                {
                    Ipc.Protos.SSApp.UITheme.Light => SecurityService.Configuration.LocalDisk.UITheme.Light,
                    Ipc.Protos.SSApp.UITheme.Dark => SecurityService.Configuration.LocalDisk.UITheme.Dark,
                    _ => SecurityService.Configuration.LocalDisk.UITheme.Automatic,
                };
            }

            CachedSettings.Instance.SaveAsync("Writing user settings from client request");
        }
        catch (Exception ex)
        {
            Log.Exception(_logCat, ex, "Exception occurred updating the cached settings.");
        }
    }

    internal static void OnVpnComponentInstalled()
    {
        Log.Info(_logCat, "Vpn component installed");
        // No event is raised here; callers see the change only by reading IsVpnInstalled again.
        IsVpnInstalled = true;
    }

    internal static void OnVpnServerListUpdated(Ipc.Protos.Vpn.CurrentServerListResponse vpnServerList)
    {
        Log.Info(_logCat, "Vpn server list updated");

        // Wraps the received server list in a read-only collection, replaces the cached one, then
        // notifies subscribers, who read VpnLocations for the data.
        VpnLocations = vpnServerList.Servers.AsReadOnly();
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
        {
            VpnLocationsUpdated?.Invoke(null, EventArgs.Empty);
        });
    }

    internal static void OnAntivirusEnableStateUpdated(Ipc.Protos.Antivirus.AntivirusEnableState antivirusEnableState)
    {
        // Capture old states so we can invoke per-component changes if needed
        bool? realTimeStaleValue = Antivirus?.State?.IsRealtimeEnabled;
        bool? webShieldStaleValue = Antivirus?.State?.IsWebshieldEnabled;

        // Local function that closes over the captured old values and the new state. It is called
        // directly on the normal path, or passed as the callback to run once a missing full state
        // has been fetched.
        void InvokeEnableStateInvalidated()
        {
            System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
            {
                Log.Info(_logCat, $"Invoking {nameof(AntivirusEnableStateInvalidated)}");
                AntivirusEnableStateInvalidated?.Invoke(antivirusEnableState);

                // A per-component event fires only when a previous value existed and differs.
                // Example: old realtime true and new false raises RealtimeStateChanged(false). A
                // null old value, meaning no state was cached, raises nothing.
                if (realTimeStaleValue != null && realTimeStaleValue.Value != antivirusEnableState.IsRealtimeEnabled)
                {
                    Log.Info(_logCat, $"Antivirus state received with different realtime enabled; invoking {nameof(RealtimeStateChanged)}: {antivirusEnableState.IsRealtimeEnabled}");
                    RealtimeStateChanged?.Invoke(antivirusEnableState.IsRealtimeEnabled);
                }

                if (webShieldStaleValue != null && webShieldStaleValue.Value != antivirusEnableState.IsWebshieldEnabled)
                {
                    Log.Info(_logCat, $"Antivirus state received with different webshield enabled; invoking {nameof(WebShieldStateChanged)}: {antivirusEnableState.IsWebshieldEnabled}");
                    WebShieldStateChanged?.Invoke(antivirusEnableState.IsWebshieldEnabled);
                }
            });
        }

        // When no full state is cached, this update is not stored. A full state is fetched
        // instead, and the callback then raises events carrying this update's payload. On that
        // path the old values are null, so no per-component events fire.
        if (!AssertAntivirusStateFullValid(InvokeEnableStateInvalidated))
        {
            return;
        }

        // Changes the shared AntivirusFullState in place; the non-null check above is what makes
        // the null-forgiving operator hold here.
        Antivirus!.State = antivirusEnableState;
        InvokeEnableStateInvalidated();
    }

    internal static void OnAntivirusVersionInfoUpdated(Ipc.Protos.Antivirus.AntivirusVersionInfo antivirusVersionInfo)
    {
        // Same pattern as the enable-state handler, with no per-component comparison: queue the
        // event on the dispatcher, either now or after a fetched full state arrives.
        void InvokeVersionInfoInvalidated()
        {
            System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
            {
                Log.Info($"Invoking {nameof(AntivirusVersionInfoInvalidated)}");
                AntivirusVersionInfoInvalidated?.Invoke(antivirusVersionInfo);
            });
        }

        if (!AssertAntivirusStateFullValid(InvokeVersionInfoInvalidated))
        {
            return;
        }

        // Patches only the Versions member of the cached full state, then raises the event with
        // the new version info.
        Antivirus!.Versions = antivirusVersionInfo;
        InvokeVersionInfoInvalidated();
    }

    internal static void OnAntivirusScanOverviewUpdated(Ipc.Protos.Antivirus.AntivirusScanOverview antivirusScanOverview)
    {
        // Same pattern again, for the scan overview part of the antivirus state.
        void InvokeScanOverviewInvalidated()
        {
            System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
            {
                Log.Info(_logCat, $"Invoking {nameof(AntivirusScanOverviewInvalidated)}");
                AntivirusScanOverviewInvalidated?.Invoke(antivirusScanOverview);
            });
        }

        if (!AssertAntivirusStateFullValid(InvokeScanOverviewInvalidated))
        {
            return;
        }

        // Patches only the ScanOverview member and then notifies subscribers with the new
        // overview.
        Antivirus!.ScanOverview = antivirusScanOverview;
        InvokeScanOverviewInvalidated();
    }

    internal static void OnAntivirusFullStateUpdated(Ipc.Protos.Antivirus.AntivirusFullState antivirusFullState)
    {
        // Replaces the whole state without comparing old values, so a full update never raises
        // RealtimeStateChanged or WebShieldStateChanged.
        Antivirus = antivirusFullState;

        Log.Info(_logCat, $"Invoking {nameof(AntivirusFullStateInvalidated)}");

        System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
        {
            AntivirusFullStateInvalidated?.Invoke(antivirusFullState);
        });
    }

    /// <summary>
    /// Returns true when a full antivirus state is cached, so the caller can patch it. Otherwise it
    /// starts an asynchronous fetch and returns false, and the callback runs only after the fetched
    /// state has been stored. Each call made while Antivirus is still null starts another request.
    /// </summary>
    private static bool AssertAntivirusStateFullValid(Action callbackIfRequestNeeded)
    {
        if (Antivirus != null)
        {
            return true;
        }

        Log.Warning(_logCat, $"Tried to update falsy {nameof(Antivirus)} state, re-requesting antivirus state");

        IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async av =>
        {
            // The fetched state is stored through the locked setter before the callback runs, so
            // handlers of the re-raised event can read it.
            Antivirus = await av.GetAntivirusFullStateStateAsync(new Ipc.Protos.Antivirus.GetAntivirusStateRequest { UserSid = UserEnvironment.UserSID ?? string.Empty });
            Log.Info(_logCat, $"Successfully updated {nameof(Antivirus)} state in {nameof(AssertAntivirusStateFullValid)}");
            callbackIfRequestNeeded();
        });

        return false;
    }

    internal static void OnGameModeStateChanged(Ipc.Protos.SSApp.GameModeStateChange gameModeStateChange)
    {
        Log.Info(_logCat, $"Received gRPC message {nameof(OnGameModeStateChanged)}: {gameModeStateChange.IsInGameMode}");
        // Stored before dispatching so GameModeStateChanged handlers reading IsInGameMode see the
        // new value.
        IsInGameMode = gameModeStateChange.IsInGameMode;

        System.Windows.Application.Current.Dispatcher.SafeInvoke(() => GameModeStateChanged?.Invoke(gameModeStateChange.IsInGameMode));
    }

    internal static void OnUiStateUpdated(Ipc.Protos.SSApp.UIState uiState)
    {
        Log.Info(_logCat, $"Received gRPC message ${nameof(OnUiStateUpdated)}");
        // Replaces the cached UI state before notifying; the event also passes the same object.
        UIState = uiState;
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() => UiStateUpdated?.Invoke(uiState));
    }

    internal static void OnUserPreferencesUpdates(Ipc.Protos.SSApp.UserPreferences userPreferences)
    {
        Log.Info(_logCat, $"Received update for {nameof(UserPreferences)}");
        // Replaces the whole preferences object, unlike the theme handler, which edits the
        // existing one in place.
        UserPreferences = userPreferences;
        System.Windows.Application.Current.Dispatcher.SafeInvoke(() => UserPreferencesUpdated?.Invoke(userPreferences));
    }
}
