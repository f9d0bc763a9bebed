/*
 * Supplies the clean-up scans entry of the navigation bar flyout menu. The entry pairs an icon, a
 * section key and a translated title with a LazyUI that builds the CleanUpScan view only when it
 * is needed. Its view model is created on the first read of CleanUpScansViewModel and reused after
 * that, so the view and any later reads share one instance.
 */
using GUI.ViewModel.Account;
using GUI.ViewModel.Navigation;
using GUI.Util;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Settings
{
    public class CleanUpScansFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        private CleanUpScansViewModel _cleanUpScansViewModel;

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        public CleanUpScansViewModel CleanUpScansViewModel => _cleanUpScansViewModel ??= new CleanUpScansViewModel();

        public CleanUpScansFlyoutMenuViewModel()
        {
            NavigationBarMenuItem =
                new NavigationBarFlyoutMenuItemViewEntryViewModel(ImageName.ScanCleanUp, LightBoxKeys.EMPTY, ServiceSettingsSectionKeys.CLEAN_UP_SCANS,
                    L.I(() => Strings.CleanUpScansMenu),
                    new LazyUI(() => new View.Settings.CleanUpScan {DataContext = CleanUpScansViewModel}));
        }
    }
}
