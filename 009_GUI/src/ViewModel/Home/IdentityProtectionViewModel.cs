/*
 * Chooses between the splash view and the owned view for identity protection, based on whether the
 * account holds an unexpired addon. Both views are LazyUI wrappers around child view models that
 * are also created on first use. BeforeUiShown refreshes the state and subscribes to account
 * updates, and BeforeUiRemoved unsubscribes, so the view tracks the account only while it is on
 * screen. The upgrade, expiry and order-pending actions hand this view model to the main window.
 */
using System;
using GUI.Locale;
using GUI.Util;
using GUI.View.Home;
using GUI.ViewModel.Navigation;
using Ipc.Protos.SSApp;
using Brand;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home
{
    using Account = Ipc.Protos.SSApp.Account;
    public class IdentityProtectionViewModel : ParentViewModel, IIdentityProtectionViewModel, IAddonViewModel, IRestrictedViewModel
    {
        private IdentityProtectionSplashViewModel _splashViewModel;
        private IdentityProtectionOwnsAddonViewModel _addonViewModel;
        /// <summary>
        /// Defaults to Splash, the first enum member, until UpdateView runs.
        /// </summary>
        private ViewState _currentViewState;

        private readonly LazyUI _splashView;
        private readonly LazyUI _ownsAddonView;
        
        private readonly MainWindowViewModel _mainWindowViewModel;

        public bool AllowedOnFree { get; }
        public bool AllowedOnTrial { get; }
        public bool AllowedOnExpiredTrial { get; }
        public bool AllowedOnExpiredPaid { get; }

        public SS_URL_ORIGIN Origin { get; } = SS_URL_ORIGIN.IDENTITY_SPASH_VIEW;

        public string AddonKey => AU._.Il;

        /// <summary>
        /// Returns the addon key when the addon is owned. Otherwise it returns the splash's matched
        /// addon plan code, or the key when there is no match or no plan code. Reading it creates
        /// SplashViewModel if that does not exist yet.
        /// </summary>
        public string AddonRealPlanCode => HasAddon ? AU._.Il : SplashViewModel.Addon?.RealPlanCode ?? AU._.Il;

        public bool HasAddon => ServiceState.Account.HasIdProtectAndNotExpired;

        public bool HasAddonExpired => ServiceState.Account.IdProtectUpsellExpired;

        /// <summary>
        /// Compares Unix timestamps against now minus one day. An order placed 23 hours ago is
        /// later than the cutoff and gives true, one placed 25 hours ago gives false, and an addon
        /// with no recorded order gives false.
        /// </summary>
        public bool HasOrderedAddonWithin24Hours
        {
            get
            {
                if (ServiceState.UIState.AddonOrderedTimestampsUtc.TryGetValue(AddonKey, out var timestampKey))
                {
                    var compare = DateTime.UtcNow.AddDays(-1).ToUnixTimestamp();
                    return timestampKey > compare;
                }

                return false;
            }
        }

        public IdentityProtectionSplashViewModel SplashViewModel => _splashViewModel ?? (_splashViewModel = new IdentityProtectionSplashViewModel(this));
        public IdentityProtectionOwnsAddonViewModel OwnedViewModel => _addonViewModel ?? (_addonViewModel = new IdentityProtectionOwnsAddonViewModel(this));

        public LazyUI CurrentView
        {
            get
            {
                // Any state other than Owned, including the default, shows the splash view.
                if (CurrentViewState == ViewState.Owned) 
                    return _ownsAddonView;

                return _splashView;
            }
        }

        public ViewState CurrentViewState
        {
            get => _currentViewState;
            set
            {
                if (_currentViewState == value) return;
                _currentViewState = value;
                OnPropertyChanged(nameof(CurrentViewState));
                // CurrentView is derived from the state, so it has to be re-announced alongside
                // it, or bindings would keep showing the old view.
                OnPropertyChanged(nameof(CurrentView));
            }
        }

        public string InAppPurchaseBackgroundSvg { get; } = AU._.IlP;
        public IdentityProtectionFlyoutMenuViewModel FlyoutMenuViewModel { get; }

        public IdentityProtectionViewModel(MainWindowViewModel mainWindowViewModel, IdentityProtectionFlyoutMenuViewModel flyoutMenuViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            FlyoutMenuViewModel = flyoutMenuViewModel;

            _splashView = new LazyUI(() => new IdentityProtectionSplash 
            { 
                DataContext = SplashViewModel 
            });

            _ownsAddonView = new LazyUI(() => new IdentityProtectionOwnsAddon
            {
                DataContext = OwnedViewModel
            });
        }

        /// <summary>
        /// Each call adds the handler again, so calls must be paired with BeforeUiRemoved to avoid
        /// duplicate refreshes.
        /// </summary>
        public void BeforeUiShown()
        {
            UpdateView();
            ServiceState.AccountUpdated += ServiceState_AccountUpdated;
        }

        public void BeforeUiRemoved()
        {
            ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
        }

        private void ServiceState_AccountUpdated(Account account)
        {
            UpdateView();
        }

        public void UpdateView()
        {
            // Plan code is re-announced first because it depends on HasAddon, which the state
            // change just below also reads.
            OnPropertyChanged(nameof(AddonRealPlanCode));
            CurrentViewState = HasAddon ? ViewState.Owned : ViewState.Splash;
        }

        public void ShowInAppUpgrade()
        {
            // Passes this view model and the splash origin so that the main window knows which
            // addon and entry point the purchase belongs to.
            _mainWindowViewModel.ShowInAppPurchaseWindow(this, Origin);
        }

        public void ShowPremiumFeatureUpgrade(SS_URL_ORIGIN origin)
        {
            // The origin given by the caller is passed through, while the analytics view name
            // always comes from the flyout entry.
            var viewName = FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName;
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALIDENTITY, viewName, W._.KHq), origin, SS_URL_ACTION.NONE);
        }

        public void ShowAddonExpired()
        {
            _mainWindowViewModel.ShowAddonExpired(this);
        }

        public void ShowOrderPending()
        {
            _mainWindowViewModel.ShowAddonOrderPendingWindow(this);
        }

        public void SuccessfulAddonPurchaseHook() { }

        public enum ViewState
        {
            Splash,
            Owned
        }
    }
}
