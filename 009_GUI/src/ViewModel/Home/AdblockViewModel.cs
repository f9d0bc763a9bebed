/*
 * Drives the ad-block home page. It swaps between a splash view and an installed view based on
 * whether the browser extension is installed. RefreshState reloads the extension state, then, on
 * the UI dispatcher, updates whichever child view models exist and picks the view state.
 * BeforeUiShown starts a repeating refresh and calls RefreshState at once. BeforeUiRemoved pauses
 * that timer. The upgrade, expiry and pending-order actions hand off to the main window view model
 * or to a website login.
 */
namespace GUI.ViewModel.Home
{
    using GUI.Model;
    using GUI.Util;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows.Threading;
    using Utilizr.WPF;
    using Utilizr.WPF.Extension;

    using API = ami.bol;

    public class AdblockViewModel : ParentViewModel, IAdblockViewModel, IRestrictedViewModel, IAddonViewModel
    {
        /// <summary>
        /// Reads only the first supported browser's flags; Enumerable.First throws if
        /// SupportedBrowsers is empty.
        /// </summary>
        public bool AllowedOnFree => SuiteState.AdblockExtension.SupportedBrowsers.First().AllowedOnFree;

        public bool AllowedOnTrial => SuiteState.AdblockExtension.SupportedBrowsers.First().AllowedOnTrial;

        public bool AllowedOnExpiredTrial => SuiteState.AdblockExtension.SupportedBrowsers.First().AllowedOnExpiredTrial;

        public bool AllowedOnExpiredPaid => SuiteState.AdblockExtension.SupportedBrowsers.First().AllowedOnExpiredPaid;

        /// <summary>
        /// Static, so one timer is shared by every instance; its Elapsed handler is attached only
        /// when it is first created, so it calls back into that first instance.
        /// </summary>
        private static System.Timers.Timer _stateRefreshTimer;

        private ViewState _currentViewState;

        private AdblockSplashViewModel _splashViewModel;

        private AdblockInstalledViewModel _installedViewModel;

        private readonly Utilizr.WPF.Util.LazyUI _splashView;

        private readonly Utilizr.WPF.Util.LazyUI _installedView;

        private readonly MainWindowViewModel _mainWindowViewModel;

        public string AddonKey => API.NK();

        public string AddonRealPlanCode => API.NK();

        public bool HasAddon => ServiceState.Account.HasAdBlockAndNotExpired;

        public bool HasAddonExpired => ServiceState.Account.AdBlockUpsellExpired;

        public bool HasOrderedAddonWithin24Hours { get; }

        public ViewState CurrentViewState
        {
            get => _currentViewState;
            // Returns early on an unchanged value, so bindings are notified only on a real switch;
            // the two notifications let bound views re-read the state and the view chosen from it.
            set
            {
                if (_currentViewState == value)
                    return;

                _currentViewState = value;
                OnPropertyChanged(API.cI());
                OnPropertyChanged(API.aLP());
            }
        }

        public Utilizr.WPF.Util.LazyUI CurrentView
        {
            get
            {
                Utilizr.WPF.Util.LazyUI lazyUi;
                // Any state other than Installed falls back to the splash view.
                if (CurrentViewState == ViewState.Installed)
                    lazyUi = _installedView;
                else
                    lazyUi = _splashView;
                return lazyUi;
            }
        }

        /// <summary>
        /// Created on first access with this page as parent; RefreshState uses the backing field,
        /// so a child that was never shown is not created just to be refreshed.
        /// </summary>
        public AdblockSplashViewModel SplashViewModel => this._splashViewModel ??= new(this);

        public AdblockInstalledViewModel InstalledViewModel => this._installedViewModel ??= new(this);

        public AdblockFlyoutMenuViewModel FlyoutMenuViewModel { get; }

        public SS_URL_ORIGIN Origin { get; } = SS_URL_ORIGIN.ADBLOCK_SPLASH_VIEW;

        public string InAppPurchaseBackgroundSvg { get; } = API.aLp();

        public AdblockViewModel(MainWindowViewModel mainWindowViewModel, AdblockFlyoutMenuViewModel flyoutMenuViewModel)
        {
            this._mainWindowViewModel = mainWindowViewModel;
            this.FlyoutMenuViewModel = flyoutMenuViewModel;
            // Each lazy view builds its control with the matching child view model as DataContext,
            // and its third callback starts a fire-and-forget refresh.
            this._splashView = new(() => new View.Home.AdblockSplash { DataContext = this.SplashViewModel }, null, ui => _ = this.RefreshState(), null);
            this._installedView = new(() => new View.Home.AdblockInstalled { DataContext = this.InstalledViewModel }, null, ui => _ = this.RefreshState(), null);
        }

        public void BeforeUiShown()
        {
            this.SetTimer();
            _ = this.RefreshState();
        }

        public void BeforeUiRemoved()
        {
            this.RemoveTimer();
        }

        /// <summary>
        /// Exceptions are logged, not rethrown, since every caller discards the returned task.
        /// </summary>
        public async Task RefreshState()
        {
            try
            {
                await SuiteState.AdblockExtension.RefreshStateAsync();
                // The child refreshes and the view-state change run on the application dispatcher
                // because this method also runs from the timer's thread-pool callback.
                System.Windows.Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    this._splashViewModel?.RefreshState();
                    this._installedViewModel?.RefreshState();
                    this.CurrentViewState = SuiteState.AdblockExtension.IsInstalled ? ViewState.Installed : ViewState.Splash;
                }, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(API.amC(), ex, API.g());
            }
        }

        public void SetTimer()
        {
            try
            {
                if (_stateRefreshTimer == null)
                {
                    // Interval is 60,000 ms, so state is refreshed every 60 seconds while enabled,
                    // and AutoReset keeps it repeating.
                    _stateRefreshTimer = new(60_000.0);
                    _stateRefreshTimer.Elapsed += new ElapsedEventHandler(this.OnTimedEvent);
                    _stateRefreshTimer.AutoReset = true;
                }

                // Re-enabling an existing timer resumes the same instance rather than creating a
                // second one.
                _stateRefreshTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(LogCat, ex, API.g());
            }
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            _ = this.RefreshState();
        }

        public void RemoveTimer()
        {
            try
            {
                if (_stateRefreshTimer == null)
                    return;
                // Only disables the timer; it is kept for the next SetTimer call.
                _stateRefreshTimer.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(LogCat, ex, API.g());
            }
        }

        public void ShowInAppUpgrade()
        {
            _mainWindowViewModel.ShowInAppPurchaseWindow(this, Origin, false);
        }

        public void ShowPremiumFeatureUpgrade(SS_URL_ORIGIN origin)
        {
            // Opens the ad-block dashboard through a website login without awaiting it, tagging
            // analytics with the flyout menu item's view name.
            _ = WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALADBLOCK_DASHBOARD, FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, API.Fq(), null), origin);
        }

        public void ShowAddonExpired()
        {
            this._mainWindowViewModel.ShowAddonExpired(this);
        }

        public void ShowOrderPending()
        {
            this._mainWindowViewModel.ShowAddonOrderPendingWindow(this);
        }

        public void SuccessfulAddonPurchaseHook()
        {
        }

        public enum ViewState
        {
            Splash,
            Installed,
        }
    }
}
