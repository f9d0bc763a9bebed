using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DorveNia.Api.Requests;
using GUI.Model;
using GUI.Util;
using GUI.View.LightBox;
using GUI.View.Notifications;
using GUI.ViewModel.Home;
using GUI.ViewModel.Navigation;
using GUI.ViewModel.Windows;
using GUI.Windows;
using Ipc.Protos.Antivirus;
using Ipc.Protos.Browser;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Model;
using Utilizr.WPF.Util;
using AvInstallError = Ipc.Protos.Antivirus.QualeRaInstallError;

namespace GUI.ViewModel
{
    public partial class MainWindowViewModel
    {
        private ThreatCallbackWindow _threatCallbackWindow;
        private LoginWindow _loginWindow;

        /// <summary>
        /// Opens a window owned by the main window when it is shown; modal windows block until
        /// closed.
        /// </summary>
        private static void ShowWindow(Window window, bool modal)
        {
            // Windows are created and shown inside the dispatcher call, because WPF windows belong
            // to the UI thread.
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var owner = Application.Current.MainWindow;
                // A window cannot own itself. A hidden main window is not made the owner.
                if (owner != null && owner != window && owner.IsVisible)
                    window.Owner = owner;

                // ShowDialog blocks inside the dispatcher call until the window closes.
                if (modal)
                    window.ShowDialog();
                else
                    window.Show();
            });
        }

        #region Light boxes

        public void CloseLightBox(object parameter = null)
        {
            // Hiding leaves CurrentLightBox set; only its Show flag changes.
            if (CurrentLightBox != null)
                CurrentLightBox.Show = false;
        }

        /// <summary>
        /// An error light box with a single OK button.
        /// </summary>
        public void ShowAdhocErrorLightbox(ITranslatable title, ITranslatable message = null, Action closeAction = null)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var lightBoxInfo = LightBoxInfo.Empty();
                var errorLightBox = new ErrorLightBox
                {
                    Title = title,
                    Message = message,
                    ButtonText = L._I("OK"),
                };
                // The OK command hides this light box first and only then runs closeAction.
                errorLightBox.Command = new Utilizr.WPF.RelayCommand(_ =>
                {
                    lightBoxInfo.Show = false;
                    closeAction?.Invoke();
                });
                lightBoxInfo.View = errorLightBox;
                lightBoxInfo.Show = true;
                CurrentLightBox = lightBoxInfo;
            });
        }

        /// <summary>
        /// Asks to close the given browsers; the confirm action gets the browsers the user left
        /// ticked for closing.
        /// </summary>
        public void ShowBrowserCloseConfirmLightbox(Action<List<CloseBrowserConfirm>> confirmAction, params Browser[] browsers)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var lightBoxInfo = LightBoxInfo.Empty();
                // Distinct lists a browser passed twice only once. The confirm action gets only
                // the rows still marked KillProcess, which may be an empty list.
                var confirms = browsers.Distinct().Select(p => new CloseBrowserConfirm(p)).ToList();
                // The light box hooks itself into lightBoxInfo, so the instance need not be kept.
                _ = new BrowserCloseConfirmLightbox(confirms, () => confirmAction?.Invoke(confirms.Where(p => p.KillProcess).ToList()), lightBoxInfo);
                CurrentLightBox = lightBoxInfo;
            });
        }

        /// <summary>
        /// Tells that some quarantined items could not be changed; confirming refreshes the list.
        /// </summary>
        public void ShowConfirmLightBoxQuarantineError(Func<bool, bool, bool, Task> refreshAction, bool isRestore)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var lightBoxInfo = LightBoxInfo.Empty();
                _ = new ConfirmLightBox(
                    isRestore ? L._I("Restore failed") : L._I("Delete failed"),
                    isRestore ? L._I("Some items could not be restored.") : L._I("Some items could not be deleted."),
                    L._I("OK"),
                    () => refreshAction?.Invoke(true, false, false),
                    lightBoxInfo);
                CurrentLightBox = lightBoxInfo;
            });
        }

        public void ShowCompleteSuiteSetupDismissLightbox(CompleteSetupSuiteItem item, Action confirmAction, Action failedAction)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var lightBoxInfo = LightBoxInfo.Empty();
                _ = new ConfirmLightBox(
                    L._I("Remove {0}?", () => L.Args(item.Title)),
                    L._I("It will no longer be shown in your suite."),
                    L._I("Remove"),
                    () =>
                    {
                        // A failing dismiss is logged and reported through failedAction instead of
                        // escaping the light box command.
                        try
                        {
                            confirmAction?.Invoke();
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(LogCat, ex, $"Failed to dismiss {item.Product}");
                            failedAction?.Invoke();
                        }
                    },
                    lightBoxInfo);
                CurrentLightBox = lightBoxInfo;
            });
        }

        /// <summary>
        /// The password vault account could not be provisioned; the user may try again.
        /// </summary>
        public void ShowFailedToProvisionElsaTo(ITranslatable message, Action retryAction)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var lightBoxInfo = LightBoxInfo.Empty();
                _ = new ConfirmLightBox(
                    L._I("Something went wrong"),
                    message ?? L._I("We could not set up your password manager account."),
                    L._I("Try again"),
                    retryAction,
                    lightBoxInfo);
                CurrentLightBox = lightBoxInfo;
            });
        }

        public void ShowRestartFailedLightbox()
        {
            ShowAdhocErrorLightbox(L._I("Restart failed"), L._I("Please restart your computer to finish the repair."));
        }

        #endregion

        #region Full pages

        /// <summary>
        /// Shows the complete-your-setup page; when done it returns to the given page, or to the
        /// status page when none is given.
        /// </summary>
        public void ShowCompleteSuiteSetup<T>(bool userInitiated, INavigationBarButtonProvider returnButton, INavigationBarFlyoutMenuItemProvider<T> returnItem)
            where T : INavigationBarFlyoutMenuItem
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var vm = new CompleteSuiteSetupViewModel(this, done =>
                {
                    // The page returns to the given page only when both the button and the item
                    // are given; otherwise it returns to status.
                    if (returnButton != null && returnItem != null)
                        UpdateView(userInitiated, returnButton, returnItem);
                    else
                        ShowStatus(userInitiated);
                });
                // LazyUI builds the view on first use, but the view model already exists at this
                // point.
                FullPageView = new LazyUI(() => new View.CompleteSuiteSetup { DataContext = vm });
            });
        }

        public void ShowAppUpdateUi(bool userInitiated)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // userInitiated is passed as force, so an automatic update does not bring the
                // window up before the app is ready.
                OpenWindowAndBringIntoFocus(null, userInitiated);
                var vm = new AppUpdaterViewModel(this);
                FullPageView = new LazyUI(() => new View.AppUpdate { DataContext = vm });
                // The update check runs without being awaited, so the page shows while it works.
                _ = vm.CheckForUpdates(userInitiated);
            });
        }

        public void ShowOutOfDeviceLicences(bool userInitiated)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                OpenWindowAndBringIntoFocus(null, userInitiated);
                FullPageView = new LazyUI(() => new View.License { DataContext = new LicenseViewModel(this) });
            });
        }

        /// <summary>
        /// Covers the app with the antivirus engine repair page until the repair ends.
        /// </summary>
        public void EnterAvEngineRepairMode(bool installSdkNow, AvInstallError? error, string source)
        {
            Log.Info(LogCat, $"Entering antivirus engine repair mode from {source}, error: {error}");
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // This flag makes OnInitialSetupComplete keep the repair page instead of
                // navigating away.
                IsInRepairMode = true;
                UpdateNavigationBarButtonEnableState(false);
                var vm = new RepairAvEngineViewModel(this, installSdkNow, error);
                FullPageView = new LazyUI(() => new View.RepairSdk { DataContext = vm });
            });
        }

        public void ExitAvEngineRepairMode()
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                IsInRepairMode = false;
                UpdateNavigationBarButtonEnableState(true);
                // ShowStatus clears FullPageView through UpdateView, which removes the repair
                // page.
                ShowStatus(false);
            });
        }

        #endregion

        #region Scans

        /// <summary>
        /// Starts an antivirus scan and shows its page.
        /// </summary>
        public void StartAntivirusScan(OnDemandScanType scanType, bool forceReset, string analyticsSource)
        {
            // forceReset only decides whether the window is brought to the front. No start
            // notification is shown.
            StartAntivirusScan(scanType, showResult: true, analyticsSource, scheduled: false, showStartScanNotification: false, bringIntoFocus: forceReset);
        }

        public void StartAntivirusScan(OnDemandScanType scanType, bool hasConfirmation, string analyticsSource, bool skipMetric, bool skipSafeZoneSelection)
        {
            // The start notification appears only when the user has not already confirmed the
            // scan.
            StartAntivirusScan(scanType, showResult: true, analyticsSource, scheduled: false, showStartScanNotification: !hasConfirmation, bringIntoFocus: true);
        }

        public void StartAntivirusScan(OnDemandScanType scanType, bool showResult, string source, bool scheduled, bool showStartScanNotification, bool bringIntoFocus)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // The scan starts before any view change. With showResult false, the current page
                // stays.
                HomeViewModel.AntivirusScanFlyoutMenuViewModel.AntivirusScanViewModel.RunScan(scanType, showStartScanNotification, source, scheduled);
                if (!showResult)
                    return;

                // Scheduled scans do not count as user initiated.
                UpdateView(!scheduled, HomeViewModel, HomeViewModel.AntivirusScanFlyoutMenuViewModel);
                if (bringIntoFocus)
                    OpenWindowAndBringIntoFocus(null, true);
            });
        }

        /// <summary>
        /// Starts the clean-up scan and, when asked, shows its page.
        /// </summary>
        public void StartCleanupScan(bool userInitiated, bool showView, bool isScheduled)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // The scan task is not awaited, so the view switches while it starts.
                _ = HomeViewModel.CleanUpScanFlyoutMenuViewModel.CleanUpScanViewModel.StartScan(isScheduled);
                if (showView)
                    UpdateView(userInitiated, HomeViewModel, HomeViewModel.CleanUpScanFlyoutMenuViewModel);
            });
        }

        #endregion

        #region Windows

        /// <summary>
        /// Opens the login window. Closing it without logging in ends the app unless the user is
        /// already logged in (for example anonymously).
        /// </summary>
        public void ShowLoginWindow(bool isLoginMode, bool isAlreadyLoggedIn, ILoginViewModel.LoginWindowClosingDelegate closeCallback = null)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // Only one login window is open at a time. Its Closed handler clears the field, so
                // a later call finds nothing to close.
                _loginWindow?.Close();
                var vm = new LoginViewModel(this)
                {
                    IsLoginMode = isLoginMode,
                    IsAlreadyLoggedIn = isAlreadyLoggedIn,
                    CloseCallback = closeCallback,
                };
                _loginWindow = new LoginWindow { DataContext = vm };
                _loginWindow.Closed += (s, e) => _loginWindow = null;
                ShowWindow(_loginWindow, false);
            });
        }

        public void ShowInAppPurchaseWindow(IAddonViewModel addonViewModel, SS_URL_ORIGIN origin, bool fromStore = true)
        {
            // With no account or no matching addon, the upgrade offer is shown instead of the
            // purchase window.
            var addon = ServiceState.Account?.Addons.FirstOrDefault(p => p.AddonKey == addonViewModel.AddonKey);
            if (addon == null)
            {
                Log.Info(LogCat, $"No {addonViewModel.AddonKey} addon offered to this account (origin {origin})");
                addonViewModel.ShowPremiumFeatureUpgrade(origin);
                return;
            }

            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var window = new InAppPurchaseWindow();
                window.DataContext = new InAppPurchaseViewModel(addon, window, addonViewModel);
                ShowWindow(window, true);
            });
        }

        public void ShowAddonExpired(IAddonViewModel addonViewModel)
        {
            // Both this method and ShowAddonOrderPendingWindow open the purchase window with the
            // addon's own origin.
            ShowInAppPurchaseWindow(addonViewModel, addonViewModel.Origin);
        }

        public void ShowAddonOrderPendingWindow(IAddonViewModel addonViewModel)
        {
            ShowInAppPurchaseWindow(addonViewModel, addonViewModel.Origin);
        }

        /// <summary>
        /// Asks for a rating at most once a month and never after a review was sent. The task
        /// ends when the window is closed, or at once when it is not shown.
        /// </summary>
        public Task ShowRateUsWindow(bool isOnlineProtection = false, bool causedNavigate = false, ReviewAppSource? reviewAppSource = null)
        {
            var uiState = ServiceState.UIState;
            if (uiState != null)
            {
                // After a review is sent, the window never shows again.
                if (uiState.IsReviewSubmitted)
                    return Task.CompletedTask;

                // RateUsShownUtc is in Unix seconds. With a count of 0, the date is ignored. A
                // window shown 10 days ago skips this call; one shown 31 days ago shows again.
                // With no UI state, the window always shows.
                var lastShown = DateTimeOffset.FromUnixTimeSeconds(uiState.RateUsShownUtc).UtcDateTime;
                if (uiState.RateUsShowCount > 0 && lastShown > DateTime.UtcNow.AddDays(-30))
                    return Task.CompletedTask;
            }

            Log.Info(LogCat, $"Showing rate us window (source: {reviewAppSource}, online protection: {isOnlineProtection}, after navigation: {causedNavigate})");
            // The returned task completes only when the window closes.
            var closed = new TaskCompletionSource<bool>();
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var window = new RateUsWindow();
                window.DataContext = new RateUsViewModel(() => window.Close(), null, reviewAppSource);
                window.Closed += (s, e) =>
                {
                    // The window is disposed on close, so it is never reused.
                    window.Dispose();
                    closed.TrySetResult(true);
                };
                ShowWindow(window, false);
            });

            // The showing is recorded as soon as the window is queued, not when the user answers.
            // For example, a count of 2 is stored as 3. The call is not awaited.
            var count = (uiState?.RateUsShowCount ?? 0) + 1;
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            _ = IpcClients.InvokeAsync<SSApp.SSAppClient>(async app =>
                await app.SetRateWindowShownAsync(new RateWindowShownRequest { RateUsShowCount = count, RateUsShownUtc = now }));
            return closed.Task;
        }

        public void ShowComparisonPaywallWindow()
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var window = new ComparisonPaywallWindow();
                // The second argument is true for a free account and also when no account is
                // known.
                window.DataContext = new ComparisonPaywallViewModel(window, ServiceState.Account?.IsPaid != true);
                ShowWindow(window, true);
            });
        }

        public void ShowExpiringWindow(ExpiredWindowState state)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var window = new ExpiredWindow();
                window.DataContext = new ExpiredViewModel(state, window);
                ShowWindow(window, true);
            });
        }

        /// <summary>
        /// Offers to turn auto-renewal back on; false when the account holds no renewal details.
        /// </summary>
        public bool ShowAutoRenewalPaywallWindow()
        {
            // A null result means the account has no renewal details. Then no window opens and the
            // caller gets false.
            var renewalInfo = AutoRenewalHashResponse.DecodeHash(ServiceState.Account?.AutoRenewalHash);
            if (renewalInfo == null)
                return false;

            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var window = new AutoRenewEnablePaywallWindow();
                window.DataContext = new AutoRenewalEnablePaywallViewModel(this, window, renewalInfo);
                ShowWindow(window, true);
            });
            return true;
        }

        public void ShowMultiScannerCompleteUpsellWindow(MultiScannerCompleteWindow window, IMultiScannerResultsViewModel resultsViewModel)
        {
            // The caller builds the window. ShowWindow switches to the UI thread itself.
            if (MultiScannerCompleteWindow.DISABLE_UPSELL_WINDOW || window == null)
                return;

            ShowWindow(window, false);
        }

        public void ShowOnboardingScanResultsWindow(OnboardingScanResult results, Action closedAction, OnboardingScanComplete onboardingScanComplete)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                var window = new OnboardingScanResultsWindow();
                window.DataContext = new OnboardingScanResultsWindowViewModel(window, this, results, onboardingScanComplete);
                // closedAction is hooked only when one is given.
                if (closedAction != null)
                    window.Closed += (s, e) => closedAction();
                ShowWindow(window, false);
            });
        }

        /// <summary>
        /// Shows the threats just found in one window; a window already open is replaced.
        /// </summary>
        public void ShowThreatCallbackWindow(List<DetectedFile> files)
        {
            // A null or empty list opens nothing and leaves any open window as it is.
            if (files == null || files.Count == 0)
                return;

            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // Any window already open closes first, so only one threat list is on screen.
                CloseThreatCallbackWindow();
                _threatCallbackWindow = new ThreatCallbackWindow
                {
                    DataContext = new ThreatCallbackWindowViewModel(this, files)
                };
                // Clearing the field on close makes a later CloseThreatCallbackWindow do nothing.
                _threatCallbackWindow.Closed += (s, e) => _threatCallbackWindow = null;
                ShowWindow(_threatCallbackWindow, false);
            });
        }

        public void CloseThreatCallbackWindow()
        {
            Application.Current.Dispatcher.SafeInvoke(() => _threatCallbackWindow?.Close());
        }

        #endregion
    }
}
