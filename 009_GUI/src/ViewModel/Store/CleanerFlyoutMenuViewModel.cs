/*
 * Defines the navigation bar entry for the cleaner store page, always visible and ordered with
 * priority 6. It counts as part of the user's suite only while the account holds an unexpired
 * cleaner licence. The page is built lazily as a StoreListing bound to a CleanerViewModel that is
 * created on first use and given this object, and the page's init and release callbacks drive that
 * view model's show and remove hooks.
 */
using Brand;
using GUI.LocalizedResources;
using GUI.View.Store;
using GUI.Util;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using IL = GUI.LocalizedResources.LocalizationKeysLib.GUI_ViewModel_Navigation_NavigationItem_cs;

namespace GUI.ViewModel.Store
{
    public class CleanerFlyoutMenuViewModel : ParentViewModel, IStoreListingFlyoutMenuViewModel
    {
        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        public bool CanShow => true;

        public int PriorityIndex => 6;

        public bool IncludedInUsersSuite => ServiceState.Account.HasCleanerAndNotExpired;

        private CleanerViewModel _cleanerViewModel;
        /// <summary>
        /// Created on first access with a back-reference to this menu item, which the view model
        /// uses for its analytics view name.
        /// </summary>
        public CleanerViewModel CleanerViewModel => _cleanerViewModel ??= new CleanerViewModel(this);

        public CleanerFlyoutMenuViewModel()
        {
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                LI.Store,
                NavigationItemType.Store,

                IL.NavigationItemAwesomeFont_Cleaner,
                LoadableConfig.Instance.CleanerBrandDisplayName.WrapAsTranslatable(),

                new LazyUI(
                    lazyUiInit: () => new StoreListing()
                    {
                        DataContext = CleanerViewModel
                    },
                    lazyUiType: null,
                    onUiInit: ui => CleanerViewModel.BeforeUiShown(),
                    onUiRelease: () => CleanerViewModel.BeforeUiRemoved()
                )
            );
        }
    }
}
