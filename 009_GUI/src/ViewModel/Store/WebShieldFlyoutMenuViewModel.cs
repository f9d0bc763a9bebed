/*
 * Supplies the store navigation entry for the web shield browser extension and the facts
 * SuiteHomeViewModel filters and sorts on. The tile is always shown, and its PriorityIndex of 3
 * puts it before VPN's 7 in the same list. It counts as part of the user's suite when the account
 * has the extension. The entry's LazyUI builds a StoreListing bound to a lazily created
 * WebShieldViewModel and forwards show and remove callbacks to it.
 */
using GUI.Util;
using GUI.ViewModel.Navigation;
using System.Security.Cryptography.X509Certificates;
using Utilizr.Util;
using GUI.ViewModel.Store;
using GUI.View.Store;
using GUI.Controls;
using Loc.Localise;
using Ipc.Protos.SSApp;
using localise = Loc.Localise.Localiser_c599b083a6e942f7a5850340f2603ce2;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Store
{
    public class WebShieldFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>, IStoreListingFlyoutMenuViewModel
    {
        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        public bool CanShow => true;
        public int PriorityIndex => 3;
        public bool IncludedInUsersSuite => ServiceState.Account.HasWebShieldExtension;

        private WebShieldViewModel _webShieldViewModel;
        /// <summary>
        /// Created on first use with this flyout view model passed in; later listings reuse the
        /// same instance.
        /// </summary>
        public WebShieldViewModel WebShieldViewModel => _webShieldViewModel ??= new WebShieldViewModel(this);

        public WebShieldFlyoutMenuViewModel()
        {
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                localise.StoreMenu,
                localise.MetricLocationGroup_StoreMenu,
                localise.NavMenuWebShield,
                Loadable<Brand.Config>.Instance.WebShieldBrandDisplayName.WrapAsTranslatable(),
                new LazyUI(() => new StoreListing()
                {
                    DataContext = WebShieldViewModel
                }, null, ui =>
                {
                    WebShieldViewModel.BeforeUiShown();

                }, () =>
                {
                    WebShieldViewModel.BeforeUiRemoved();
                }));
        }
    }
}
