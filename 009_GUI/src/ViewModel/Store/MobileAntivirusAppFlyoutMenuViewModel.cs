/*
 * Registers the mobile antivirus store listing in the navigation bar. The listing can always be
 * shown, has priority index 1 and always counts as part of the user's suite. The menu entry is
 * labelled with the brand display name. Its LazyUI creates a StoreListing bound to
 * MobileAntivirusAppViewModel and passes callbacks that call that model's BeforeUiShown and
 * BeforeUiRemoved.
 */
using GUI.Controls;
using GUI.Model;
using GUI.ViewModel.Navigation;
using Brand;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.Util;
using GUI.View.Store;

namespace GUI.ViewModel.Store
{
    public class MobileAntivirusAppFlyoutMenuViewModel : ParentViewModel, IStoreListingFlyoutMenuViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        #region IStoreListingFlyoutMenuViewModel

        public bool CanShow => true;

        public int PriorityIndex => 1;

        public bool IncludedInUsersSuite => true;

        #endregion


        #region Sub Vms

        private MobileAntivirusAppViewModel? _mobileAntivirusAppViewModel;

        /// <summary>
        /// Created on first access, so the listing model and its locale subscription exist only
        /// once something needs them.
        /// </summary>
        public MobileAntivirusAppViewModel MobileAntivirusAppViewModel => _mobileAntivirusAppViewModel ??= new MobileAntivirusAppViewModel();

        #endregion


        #region Nav Bar

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        #endregion


        public MobileAntivirusAppFlyoutMenuViewModel()
        {
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                ami.bol.yO(),
                ami.bol.ff(),
                ami.bol.dA(),
                Loadable<Config>.Instance.BrandDisplayName.WrapAsTranslatable(),
                new LazyUI(
                    () => new StoreListing { DataContext = MobileAntivirusAppViewModel },
                    null,
                    (ui) => MobileAntivirusAppViewModel.BeforeUiShown(),
                    () => MobileAntivirusAppViewModel.BeforeUiRemoved())
            );
        }
    }
}
