/*
 * Registers the Adblock store listing as a navigation-bar flyout entry. The constructor builds a
 * menu item whose LazyUI creates a StoreListing view bound to AdblockViewModel, and it forwards
 * the show and remove hooks to that view model. The entry always reports that it can show and sits
 * at priority 2. It counts as part of the user's suite when the account's AdblockOverride flag is
 * set.
 */
using System.Windows;
using Brand;
using GUI.View.Store;
using GUI.ViewModel.Navigation;
using GUI.Util;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Store
{
    public class AdblockFlyoutMenuViewModel : ParentViewModel, IStoreListingFlyoutMenuViewModel
    {
        private AdblockViewModel _adblockViewModel;

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }
        
        public bool CanShow => true;
        public int PriorityIndex => 2;
        public bool IncludedInUsersSuite => ServiceState.Account.AdblockOverride;

        /// <summary>
        /// Created on first access and then reused, so the StoreListing DataContext and the LazyUI
        /// show/remove callbacks all work on one instance.
        /// </summary>
        public AdblockViewModel AdblockViewModel => _adblockViewModel ?? (_adblockViewModel = new AdblockViewModel(this));

        public AdblockFlyoutMenuViewModel()
        {
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                Language.Images.ADBLOCK_NAV_ICON_FILE_NAME,
                IconNames.ICON_ADBLOCK,
                Language.Strings.ADBLOCK_NAV_NAME,
                Config.Instance.AdblockBrandDisplayName.WrapAsTranslatable(),
                new LazyUI(() => new StoreListing { DataContext = AdblockViewModel }, null, ui => AdblockViewModel.BeforeUiShown(), () => AdblockViewModel.BeforeUiRemoved()), null);
        }

    }
}
