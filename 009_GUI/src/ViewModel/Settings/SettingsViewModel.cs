/*
 * Builds the settings area. It creates one flyout-menu view model per settings page, collects
 * their menu items into the navigation bar's default flyout menu, and sets the bar button's show
 * and remove hooks. The password-vault page exists only when the config reports a legacy vault,
 * and its null menu item is filtered out. Before the UI is shown, VPN and custom-scan visibility
 * is recomputed and the ServiceState update events are subscribed; the remove hook detaches them
 * again.
 */
using AppMetricSdk.Model;
using GUI.Model;
using GUI.Util;
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using Ipc.Protos.SSApp;
using Brand;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace GUI.ViewModel.Settings;
using Account = Ipc.Protos.SSApp.Account;

public class SettingsViewModel: ParentViewModel, ISettingsViewModel, INavigationBarButtonProvider
{
        public INavigationBarButton NavigationBarButton { get; }

        /* The settings flyout menu and its view models */
        public GeneralFlyoutMenuViewModel GeneralFlyoutMenuViewModel { get; }
        public ScanScheduleFlyoutMenuViewModel ScanScheduleFlyoutMenuViewModel { get; }
        public CustomScanFlyoutMenuViewModel CustomScanFlyoutMenuViewModel { get; }
        public AllowListFlyoutMenuViewModel AllowListFlyoutMenuViewModel { get; }
        public CleanUpScansFlyoutMenuViewModel CleanUpScansFlyoutMenuViewModel { get; }
        public VpnFlyoutMenuViewModel VpnFlyoutMenuViewModel { get; }
        public PasswordVaultFlyoutMenuViewModel PasswordVaultFlyoutMenuViewModel { get; }
        public GamingModeFlyoutMenuViewModel GamingModeFlyoutMenuViewModel { get; }
        public NotificationsFlyoutMenuViewModel NotificationsFlyoutMenuViewModel { get; }
        public AdvancedFlyoutMenuViewModel AdvancedFlyoutMenuViewModel { get; }

        public SettingsViewModel(MainWindowViewModel mainVm)
        {
            GeneralFlyoutMenuViewModel = new GeneralFlyoutMenuViewModel();
            ScanScheduleFlyoutMenuViewModel = new ScanScheduleFlyoutMenuViewModel();
            CustomScanFlyoutMenuViewModel = new CustomScanFlyoutMenuViewModel(mainVm);
            AllowListFlyoutMenuViewModel = new AllowListFlyoutMenuViewModel(mainVm);
            CleanUpScansFlyoutMenuViewModel = new CleanUpScansFlyoutMenuViewModel();
            // Otherwise the vault view model stays null; the menu list and the show hook both
            // allow for that.
            if (Config.Instance.HasLegacyPasswordVault)
            {
                PasswordVaultFlyoutMenuViewModel = new PasswordVaultFlyoutMenuViewModel();
            }
            VpnFlyoutMenuViewModel = new VpnFlyoutMenuViewModel();
            GamingModeFlyoutMenuViewModel = new GamingModeFlyoutMenuViewModel();
            NotificationsFlyoutMenuViewModel = new NotificationsFlyoutMenuViewModel(mainVm);
            AdvancedFlyoutMenuViewModel = new AdvancedFlyoutMenuViewModel(mainVm);
            
            // The list order is the menu order; Where drops the vault entry when it is absent.
            var navigationBarFlyoutDefaultMenuItems = new List<INavigationBarFlyoutDefaultMenuItem>
            {
                GeneralFlyoutMenuViewModel.NavigationBarMenuItem,
                ScanScheduleFlyoutMenuViewModel.NavigationBarMenuItem,
                CustomScanFlyoutMenuViewModel.NavigationBarMenuItem,
                AllowListFlyoutMenuViewModel.NavigationBarMenuItem,
                CleanUpScansFlyoutMenuViewModel.NavigationBarMenuItem,
                PasswordVaultFlyoutMenuViewModel?.NavigationBarMenuItem,
                VpnFlyoutMenuViewModel.NavigationBarMenuItem,
                GamingModeFlyoutMenuViewModel.NavigationBarMenuItem,
                NotificationsFlyoutMenuViewModel.NavigationBarMenuItem,
                AdvancedFlyoutMenuViewModel.NavigationBarMenuItem
            }.Where(p => p != null).ToList();
            // First throws if no item implements INavigationBarDefaultFlyoutMenuItemViewEntry; the
            // first one that does is passed to the menu as its initial entry.
            var firstViewEntry = navigationBarFlyoutDefaultMenuItems.OfType<INavigationBarDefaultFlyoutMenuItemViewEntry>().First();
            NavigationBarButton = new NavigationBarButtonViewModel(k._ac56e2ebea336e52.k._e4bd8c8c58e163d9, L._I(k._965722a35ea4aa15.k._e3becc2d56ec00af),
                this,
                new NavigationBarFlyoutDefaultMenuViewModel(L._I(k._965722a35ea4aa15.k._e3becc2d56ec00af), navigationBarFlyoutDefaultMenuItems, firstViewEntry));
            NavigationBarButton.BeforeUiShown = () =>
            {
                // The VPN check finishes asynchronously and sets visibility later through the
                // dispatcher, while custom-scan visibility is set immediately.
                InvalidateVpnSettings();
                InvalidateCustomScanSettings();
                if (PasswordVaultFlyoutMenuViewModel != null)
                {
                    // The vault entry's visibility follows the home screen's password flyout
                    // entry.
                    var show = mainVm.HomeViewModel.PasswordFlyoutMenuViewModel.NavigationBarMenuItem.ShowInFlyoutMenu;
                    PasswordVaultFlyoutMenuViewModel.NavigationBarMenuItem.ShowInFlyoutMenu = show;
                }

                // These subscriptions are added on every show; the remove hook detaches the same
                // two handlers.
                ServiceState.UserPreferencesUpdated += ServiceState_UserPreferencesUpdated;
                ServiceState.AccountUpdated += ServiceState_AccountUpdated;
            };
            NavigationBarButton.BeforeUiRemoved = () =>
            {
                ServiceState.UserPreferencesUpdated -= ServiceState_UserPreferencesUpdated;
                ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
            };
        }

        /// <summary>
        /// An account change can change whether the VPN settings entry is shown.
        /// </summary>
        private void ServiceState_AccountUpdated(Account account)
        {
            InvalidateVpnSettings();
        }

        private void ServiceState_UserPreferencesUpdated(UserPreferences userPreferences)
        {
            InvalidateCustomScanSettings();
        }

        private void InvalidateCustomScanSettings()
        {
            CustomScanFlyoutMenuViewModel.NavigationBarMenuItem.ShowInFlyoutMenu = MenuHelper.CanShowCustomScanSettings();
        }

        /// <summary>
        /// Because of ConfigureAwait(false) the code after the await may run off the UI thread, so
        /// the visibility is written through Dispatcher.Invoke.
        /// </summary>
        private async Task InvalidateVpnSettings()
        {
            var showVpn = await MenuHelper.CanShowVpnSettings().ConfigureAwait(false);
            Application.Current.Dispatcher.Invoke(() => VpnFlyoutMenuViewModel.NavigationBarMenuItem.ShowInFlyoutMenu = showVpn);
        }
}
