/*
 * Tracks which suite apps and browser extensions are installed for the current user, polls them on
 * a timer and tells the UI when anything changes. The static constructor builds one object per
 * product, each wired back to OnSuiteInstallStateChanged and HasBeenDismissed, and starts a
 * repeating task that calls RefreshSuiteInstallState. Each refresh asks every product in
 * _allProducts to re-check itself, then raises SuiteOverallStateChanged on the first run, or later
 * when a per-product change was flagged or the caller forces it. _anyInstallChangedDuringRefresh
 * is the state shared between the per-product callback and the refresh. WaitUntilInitialised lets
 * callers block until the first refresh has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brand;
using GUI.Model;
using GUI.ViewModel;
using GUI.ViewModel.Windows;
using Ipc;
using Ipc.Protos.Browser;
using Ipc.Protos.SSApp;
using SystemTools.WebData.Implementation;
using Utilizr;
using Utilizr.Logging;
using Utilizr.Threading;
using Utilizr.Util;
using Utilizr.Win.Extensions;
using SSApp = Ipc.Protos.SSApp.SSApp;

namespace GUI.Util;

public static class SuiteState
{
    private static readonly string _logCat = nameof(SuiteState);

    /// <summary>
    /// Signature of the per-product change event; apiAppName and apiAppVersion are passed on as
    /// received, and apiAppVersion may be null.
    /// </summary>
    public delegate void SuiteInstallStateChangedDelegate(
        SuiteProduct product,
        string productPlatform,
        bool newInstallState,
        string apiAppName,
        string apiAppVersion);

    public delegate bool SuiteIncludesProductCheckDelegate();

    public delegate bool SuiteHasDismissedProductInstallDelegate(SuiteProduct product);

    public delegate void SuiteOverallInstallStateChangedDelegate();

    /// <summary>
    /// Raised once per product whose install state changes, but only after the first refresh has
    /// completed.
    /// </summary>
    public static event SuiteInstallStateChangedDelegate SuiteInstallStateChanged;
    /// <summary>
    /// Raised at the end of the first refresh and of any later refresh that saw a change or was
    /// forced.
    /// </summary>
    public static event SuiteOverallInstallStateChangedDelegate SuiteOverallStateChanged;

    /// <summary>
    /// Filled lazily by InstallingNotSupported on first read and then reused for the rest of the
    /// process.
    /// </summary>
    private static SuiteProduct[] _installingNotSupported;


    /// <summary>
    /// The products that the refresh loop re-checks and that the install counts cover;
    /// CouponExtension is not in this array, so neither of those touches it.
    /// </summary>
    private static readonly ISuiteCompleteSetupItem[] _allProducts;
    private static readonly RepeatingTask             _pollingTask;
    private static readonly ActionBarrier             _refreshBarrier;

    /// <summary>
    /// Reset at the start of each refresh and set by OnSuiteInstallStateChanged; the refresh reads
    /// it afterwards to decide whether to raise the overall event.
    /// </summary>
    private static bool _anyInstallChangedDuringRefresh;

    /// <summary>
    /// Static field initializers run before this body, so _pollDefaultMinutes is already 5 when the
    /// polling task is created below.
    /// </summary>
    static SuiteState()
    {
        var config = Config.Instance;
        var userSid = UserEnvironment.UserSID;

        // Created unsignalled, so WaitUntilInitialised blocks until the first refresh sets it.
        _initEventHandle = new System.Threading.ManualResetEvent(false);

        // Each extension gets a loader for its Edge, Chrome and Opera entries with brand-specific
        // extension IDs, falls back to Edge, and checks the account to decide whether the user is
        // entitled to it.
        AdblockExtension = new DorveNiaBrowserExtension(
            suiteProduct: SuiteProduct.AdblockBrowserExtension,
            supportedBrowserLoader: () => new()
            {
                new(
                    browser: new EdgeData(userSid),
                    extensionID: config.AdblockEdgeExtensionId),
                new(
                    browser: new ChromeData(userSid),
                    extensionID: config.AdblockChromeExtensionId),
                new(
                    browser: new OperaData(userSid),
                    extensionID: config.AdblockOperaExtensionId),
            },
            onExtensionInstallStateChanged: OnSuiteInstallStateChanged,
            hasProductOnAccountCheck: () => ServiceState.Account.AdblockOverride,
            hasDismissedProductInstall: HasBeenDismissed,
            defaultFallbackBrowser: Browser.Edge);

        CouponExtension = new DorveNiaBrowserExtension(
            suiteProduct: SuiteProduct.CouponBrowserExtension,
            supportedBrowserLoader: () => new()
            {
                new(
                    browser: new EdgeData(userSid),
                    extensionID: config.CouponEdgeExtensionId),
                new(
                    browser: new ChromeData(userSid),
                    extensionID: config.CouponChromeExtensionId),
                new(
                    browser: new OperaData(userSid),
                    extensionID: config.CouponOperaExtensionId),
            },
            onExtensionInstallStateChanged: OnSuiteInstallStateChanged,
            hasProductOnAccountCheck: () => ServiceState.Account.HasCouponExtension && MenuHelper.CanShowTotalCoupon(),
            hasDismissedProductInstall: HasBeenDismissed,
            defaultFallbackBrowser: Browser.Edge);

        PasswordExtension = new DorveNiaBrowserExtension(
            suiteProduct: SuiteProduct.PasswordBrowserExtension,
            supportedBrowserLoader: () => new()
            {
                new(
                    browser: new EdgeData(userSid),
                    extensionID: config.PasswordEdgeExtensionId),
                new(
                    browser: new ChromeData(userSid),
                    extensionID: config.PasswordChromeExtensionId),
                new(
                    browser: new OperaData(userSid),
                    extensionID: config.PasswordOperaExtensionId),
            },
            onExtensionInstallStateChanged: OnSuiteInstallStateChanged,
            hasProductOnAccountCheck: () => ServiceState.Account.HasPwdVault || ServiceState.Account.HasPasswordExtension,
            hasDismissedProductInstall: HasBeenDismissed,
            defaultFallbackBrowser: Browser.Edge);

        WebShieldExtension = new DorveNiaBrowserExtension(
            suiteProduct: SuiteProduct.WebShieldBrowserExtension,
            supportedBrowserLoader: () => new()
            {
                new(
                    browser: new EdgeData(userSid),
                    extensionID: config.WebShieldEdgeExtensionId),
                new(
                    browser: new ChromeData(userSid),
                    extensionID: config.WebShieldChromeExtensionId),
                new(
                    browser: new OperaData(userSid),
                    extensionID: config.WebShieldOperaExtensionId),
            },
            onExtensionInstallStateChanged: OnSuiteInstallStateChanged,
            hasProductOnAccountCheck: () => ServiceState.Account.HasWebShieldExtension,
            hasDismissedProductInstall: HasBeenDismissed,
            defaultFallbackBrowser: Browser.Edge);

        // Each app is located by an exe path under the machine's program location and shares the
        // same change and dismissal callbacks as the extensions.
        CleanerWinApp = new DorveNiaApp(
            product: SuiteProduct.CleanerWinApp,
            relativeProgramFilesExePath:
            System.IO.Path.Combine(BrandConst.ProgramContent.ProgramLocationMachine64,
                                   BrandConst.ProgramContent.PCCleanerProcessName,
                                   BrandConst.ProgramContent.PCCleanerExe),
            onAppInstallStateChanged: OnSuiteInstallStateChanged,
            hasProductOnAccountCheck: () => ServiceState.Account.HasCleaner,
            hasDismissedProductInstall: HasBeenDismissed);
        DriveWinApp = new DorveNiaApp(
            product: SuiteProduct.DriveWinApp,
            relativeProgramFilesExePath:
            System.IO.Path.Combine(BrandConst.ProgramContent.ProgramLocationMachine64,
                                   BrandConst.ProgramContent.SecureDriveExe),
            onAppInstallStateChanged: OnSuiteInstallStateChanged,
            hasProductOnAccountCheck: () => ServiceState.Account.HasDrive,
            hasDismissedProductInstall: HasBeenDismissed);

        VpnWinApp = new DorveNiaApp(
            product: SuiteProduct.VpnWinApp,
            relativeProgramFilesExePath:
            System.IO.Path.Combine(BrandConst.RegistryKeys.TotalVpn.RegValInstallLocation64,
                                   BrandConst.RegistryKeys.TotalVpn.ExeFileName),
            onAppInstallStateChanged: OnSuiteInstallStateChanged,
            hasProductOnAccountCheck: () => ServiceState.Account.HasVpn,
            hasDismissedProductInstall: HasBeenDismissed);

        // The account check always returns true, so the antivirus app counts as owned for every
        // account.
        AntivirusWinApp = new DorveNiaApp(
            product: SuiteProduct.AntivirusWinApp,
            relativeProgramFilesExePath:
            System.IO.Path.Combine(BrandConst.ProgramContent.ProgramLocationMachine64,
                                   BrandConst.ProgramContent.TotalAVUpdateLoaderExe),
            onAppInstallStateChanged: OnSuiteInstallStateChanged,
            hasProductOnAccountCheck: () => true,
            hasDismissedProductInstall: HasBeenDismissed);

        // The order here is the order in which the refresh loop re-checks the products.
        _allProducts = new ISuiteCompleteSetupItem[]
        {
            VpnWinApp,
            AntivirusWinApp,
            CleanerWinApp,
            DriveWinApp,
            AdblockExtension,
            PasswordExtension,
            WebShieldExtension
        };

        _refreshBarrier = new ActionBarrier(nameof(_refreshBarrier));

        // Polls every 5 minutes by default; ChangePollFrequency can shorten this to 10 seconds.
        _pollingTask = new RepeatingTask(
            taskAction: () => RefreshSuiteInstallState(),
            interval: TimeSpan.FromMinutes(_pollDefaultMinutes));
    }

    /// <summary>
    /// With runNow set, a refresh runs right away instead of waiting for the next interval; any
    /// failure is logged rather than thrown to the caller.
    /// </summary>
    public static void ResumeSuitePolling(bool runNow = false)
    {
        Log.Info(_logCat, "Resume suite polling invoked");

        try
        {
            _pollingTask.Resume();
            if (runNow)
            {
                _pollingTask.RunNow();
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Failed to run refresh on timer start");
        }
    }

    /// <summary>
    /// Pauses the timer only; a refresh already under way is not touched here.
    /// </summary>
    public static void SuspendSuitePolling()
    {
        Log.Info(_logCat, "Suspend suite polling invoked");

        try
        {
            _pollingTask?.Pause();
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Failed to suspend suite polling");
        }
    }

    /// <summary>
    /// Default polling interval in minutes, used both at construction and when the fast mode is
    /// turned off.
    /// </summary>
    private static int _pollDefaultMinutes = 5;

    /// <summary>
    /// isFaster true switches to a 10-second interval, false goes back to the 5-minute default;
    /// errors are logged and swallowed.
    /// </summary>
    public static void ChangePollFrequency(bool isFaster)
    {
        Log.Info(_logCat, $"ChangePollFrequency invoked: isFaster[{isFaster}]");
       
        try
        {
            _pollingTask.ResetInterval(isFaster ? TimeSpan.FromSeconds(10) : TimeSpan.FromMinutes(_pollDefaultMinutes));
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Failed to resume surface apps polling");
        }
    }

    /// <summary>
    /// Every refresh, whether from the timer or a direct call, is routed through _refreshBarrier.
    /// Pass forceForUpdatedAccount after an account change so the overall event fires even when no
    /// install state moved.
    /// </summary>
    public static async Task RefreshSuiteInstallState(
        bool forceForUpdatedAccount = false)
        => await _refreshBarrier.TryRunAsync(async () => await _RefreshSuiteInstallState(forceForUpdatedAccount));

    private static async Task _RefreshSuiteInstallState(
        bool forceForUpdatedAccount)
    {
        // Product checks run on a thread-pool thread; the code after the await continues without
        // the captured context because of ConfigureAwait(false).
        await Task.Run(() =>
        {
            Log.Debug(_logCat, "Polling Suite install state");

            // Cleared before the loop so only changes reported during this refresh count.
            _anyInstallChangedDuringRefresh = false;

            foreach (var prod in _allProducts)
            {
                // Each product is guarded on its own, so one failing check is logged and the rest
                // are still refreshed.
                try
                {
                    prod.RefreshState();
                }
                catch (Exception e)
                {
                    Log.Exception(_logCat, e);
                }
            }

            // The rate-us window is offered only when Adblock is installed in at least one
            // supported browser, the Adblock link has been opened and the main window already
            // exists.
            if (AdblockExtension.SupportedBrowsers.Any(x => x.IsExtensionInstalled)
                && WebLinks.TotalAdblockUrlOpened
                && MainWindowViewModel.SingletonCreated)
            {
                // Show the appropriate system rep review window giving the user more context
                MainWindowViewModel.Instance.ShowRateUsWindow(
                    isOnlineProtection: false,
                    causedNavigate: false,
                    reviewAppSource: ReviewAppSource.TotalAdblock);
            }
        }).ConfigureAwait(false);

        Log.Debug(_logCat, "Done Polling Suite install state");

        // Once initialised, a quiet refresh ends here with no event; for example a timer run with
        // no changes and forceForUpdatedAccount false raises nothing.
        if (InitialisedSuite && !_anyInstallChangedDuringRefresh && !forceForUpdatedAccount)
            return;

        // Only the first completed refresh signals the handle, which releases any thread blocked
        // in WaitUntilInitialised.
        if (!InitialisedSuite)
        {
            try
            {
                _initEventHandle.Set();
            }
            catch (System.Exception e)
            {
                Log.Exception(_logCat, e);
            }
        }

        // Set before the event is raised, so handlers that read InitialisedSuite already see true.
        InitialisedSuite = true;

        OnSuiteOverallStateChanged();
    }

    /// <summary>
    /// A product counts as dismissed if it appears anywhere in the UI state's dismissed
    /// complete-setup list.
    /// </summary>
    private static bool HasBeenDismissed(SuiteProduct product)
    {
        return ServiceState.UIState.DismissedCompletedSetupProducts.Any(p => p == product);
    }

    /// <summary>
    /// Lists products the suite does not offer to install: always WebShield and IdentityWebApp,
    /// plus Adblock when Config.IncludeAdblockForTotalAV is false.
    /// </summary>
    public static SuiteProduct[] InstallingNotSupported
    {
        get
        {
            // The config flag is read only on the first access; later changes to it are not seen
            // because the cached array is reused.
            if (_installingNotSupported == null)
            {
                var removed = new List<SuiteProduct>
                {
                    SuiteProduct.WebShieldBrowserExtension,
                    SuiteProduct.IdentityWebApp
                };
                if (!Config.IncludeAdblockForTotalAV)
                {
                    removed.Add(SuiteProduct.AdblockBrowserExtension);
                }

                _installingNotSupported = removed.ToArray();
            }

            return _installingNotSupported;
        }
    }

    /// <summary>
    /// Counts products that are on the account, not dismissed and not unsupported. With all seven
    /// owned and none dismissed, WebShield is always excluded, so the result is 6, or 5 when
    /// Adblock is also unsupported.
    /// </summary>
    public static int InstallableCount =>
        _allProducts.Count(p => p.HasProductOnAccount() &&
                                !p.HasDismissedInstallPrompt() &&
                                !InstallingNotSupported.Contains(p.Product));

    /// <summary>
    /// Same filter as InstallableCount plus IsInstalled, so it counts the installable products that
    /// are already present.
    /// </summary>
    public static int InstalledCount =>
        _allProducts.Count(p => p.HasProductOnAccount() &&
                                !p.HasDismissedInstallPrompt() &&
                                !InstallingNotSupported.Contains(p.Product) &&
                                p.IsInstalled);

    /// <summary>
    /// Example: 5 installable and 3 installed gives 2. The two counts are taken separately, and
    /// Math.Max keeps the result from going negative if state changes between them.
    /// </summary>
    public static int InstallOutstanding => Math.Max(InstallableCount - InstalledCount, 0);

    /// <summary>
    /// True when nothing is outstanding, including when no product is installable at all.
    /// </summary>
    public static bool HasInstalledAll => InstallOutstanding < 1;

    /// <summary>
    /// False until the first refresh finishes; while it is false, per-product changes are not
    /// flagged or raised.
    /// </summary>
    public static bool InitialisedSuite { get; private set; }

    #region Product

    public static DorveNiaApp CleanerWinApp { get; private set; }
    public static DorveNiaApp DriveWinApp { get; private set; }
    public static DorveNiaApp VpnWinApp { get; private set; }
    public static DorveNiaApp AntivirusWinApp { get; private set; }

    public static DorveNiaBrowserExtension AdblockExtension { get; private set; }
    public static DorveNiaBrowserExtension CouponExtension { get; private set; }
    public static DorveNiaBrowserExtension PasswordExtension { get; private set; }
    public static DorveNiaBrowserExtension WebShieldExtension { get; private set; }

    private static bool IncludeWebShieldExtension => !InstallingNotSupported.Contains(SuiteProduct.WebShieldBrowserExtension);
    private static bool IncludeCleanerWinApp => !InstallingNotSupported.Contains(SuiteProduct.CleanerWinApp);
    private static bool IncludeDriveWinApp => !InstallingNotSupported.Contains(SuiteProduct.DriveWinApp);

    #endregion

    #region Events

    /// <summary>
    /// Assigned in the static constructor and signalled once by the first refresh.
    /// </summary>
    private static System.Threading.ManualResetEvent _initEventHandle;

    /// <summary>
    /// Blocks the calling thread until the first refresh completes; any exception from the wait is
    /// logged and the method returns.
    /// </summary>
    public static void WaitUntilInitialised()
    {
        try
        {
            _initEventHandle.SafeWaitOne();
        }
        catch (System.Exception e)
        {
            Log.Exception(_logCat, e);
        }
    }

    /// <summary>
    /// Callback given to every product. Reports to the service happen even before initialisation,
    /// but the change flag and the public event only apply afterwards.
    /// </summary>
    private static void OnSuiteInstallStateChanged(
        SuiteProduct product,
        string suiteProductPlatform,
        bool newInstalledState,
        string apiAppName,
        string apiAppVersion)
    {
        // Only new installs are reported, and the antivirus app is never reported.
        if (newInstalledState && product != SuiteProduct.AntivirusWinApp)
        {
            if (!string.IsNullOrEmpty(apiAppName))
            {
                try
                {
                    // The report is skipped when apiAppName is null or empty, and a null version
                    // is sent as an empty string.
                    IpcClients.InvokeAsync<SSApp.SSAppClient>(async app =>
                    {
                        await app.ReportAppInstallAsync(
                            new AppInstallRequest
                            {
                                Installed =
                                {
                                    new AppInstallInstance
                                    {
                                        AppName = apiAppName,
                                        AppVersion = apiAppVersion ?? ""
                                    }
                                }
                            }).ConfigureAwait(false);
                    });
                }
                catch (System.Exception e)
                {
                    Log.Exception(_logCat, e);
                }
            }

            // Products whose cross-brand install was started from this UI also get a success
            // report, but only when an analytics name exists for them.
            if (ServiceState.UIState.CrossBrandInstallStarted.Any(p => p == product))
            {
                // Completed installation of a cross brand product
                var analyticsName = CompleteSetupSuiteItem.GetAnalyticsName(product);

                if (!string.IsNullOrEmpty(analyticsName))
                {
                    try
                    {
                        IpcClients.InvokeAsync<SSApp.SSAppClient>(async p =>
                        {
                            await p.CrossBrandInstallSuccessAsync(new CrossBrandInstallRequest
                            {
                                Product       = product,
                                AnalyticsName = analyticsName
                            }).ConfigureAwait(false);
                        });
                    }
                    catch (System.Exception e)
                    {
                        Log.Exception(_logCat, e);
                    }
                }
            }
        }

        // During the first refresh, changes are still recorded as reports above, but no event
        // fires because that refresh raises the overall event anyway.
        if (!InitialisedSuite)
            return;

        // Tells the refresh in progress to raise SuiteOverallStateChanged when it finishes.
        _anyInstallChangedDuringRefresh = true;

        // Adds " for <platform>" to the log only when a platform is given, such as a browser name
        // for an extension.
        var platform = string.IsNullOrEmpty(suiteProductPlatform) ? "" : $" for {suiteProductPlatform}";

        Log.Info(_logCat, $"Detected {product}{platform} install state is now [{newInstalledState}]");
        SuiteInstallStateChanged?.Invoke(
            product,
            suiteProductPlatform,
            newInstalledState,
            apiAppName,
            apiAppVersion);
    }

    /// <summary>
    /// Public, so code outside the refresh can also raise the overall event, for example after
    /// changing data the install counts depend on.
    /// </summary>
    public static void OnSuiteOverallStateChanged()
    {
        SuiteOverallStateChanged?.Invoke();
    }

    #endregion
}
