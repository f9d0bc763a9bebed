/*
 * Supplies the store navigation entry for the VPN product and the facts SuiteHomeViewModel uses to
 * place its tile. The tile is always shown, sorts with PriorityIndex 7, and counts as part of the
 * user's suite only while the account has an unexpired VPN. The entry's LazyUI builds a
 * StoreListing bound to VpnViewModel and forwards its shown and removed callbacks to that view
 * model's BeforeUiShown and BeforeUiRemoved.
 */
using GUI.Util;
using GUI.ViewModel.Navigation;
using GUI.ViewModel.Store;
using GUI.View.Store;
using GUI.Controls;
using Ipc.Protos.SSApp;
using Utilizr.Util;
using localise = Loc.Localise.Localiser_c599b083a6e942f7a5850340f2603ce2;
using Utilizr.Globalisation;
using HelperClient;
using AppMetricSdk.Model;
using metric_geezer;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Store
{
    public class VpnFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>, IStoreListingFlyoutMenuViewModel
    {
        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        public bool CanShow => true;
        public int PriorityIndex => 7;
        public bool IncludedInUsersSuite => ServiceState.Account.HasVpnAndNotExpired;

        private VpnViewModel _vpnViewModel;
        /// <summary>
        /// Created on first use and reused, so every StoreListing the LazyUI builds shares one
        /// VpnViewModel and its account subscription.
        /// </summary>
        public VpnViewModel VpnViewModel => _vpnViewModel ??= new VpnViewModel(_mainWindowViewModel);

        private readonly MainWindowViewModel _mainWindowViewModel;

        public VpnFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                localise.StoreMenu,
                localise.MetricLocationGroup_StoreMenu,
                localise.NavMenuProductOptionsIconData,
                Loadable<Brand.Config>.Instance.VpnBrandDisplayName.WrapAsTranslatable(),
                new LazyUI(() => new StoreListing()
                {
                    DataContext = VpnViewModel
                }, null, ui =>
                    {
                        VpnViewModel.BeforeUiShown();

                    }, () =>
                    {
                        VpnViewModel.BeforeUiRemoved();
                    }));
        }
    }
}
