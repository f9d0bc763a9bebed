/*
 * Provides the navigation bar with a flyout menu entry for the clean-up scan, and owns the one
 * CleanUpScanViewModel that the entry's view shows. Neither the entry's view nor the scan view
 * model is built when this class is constructed.
 */
using GUI.Util;
using GUI.View;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public class CleanUpScanFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private CleanUpScanViewModel _cleanUpScanViewModel;
        /// <summary>
        /// The scan view model is created on first read and then reused, so the lazily built view
        /// and any other reader share one scan state.
        /// </summary>
        public CleanUpScanViewModel CleanUpScanViewModel => _cleanUpScanViewModel ??= new CleanUpScanViewModel(_mainWindowViewModel);

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        public CleanUpScanFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;

            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                Strings.CleanUpScanMenuKey(),
                Strings.utWkKW3FFCOjOCoEkdH77(),
                Strings.uZxl1fVJ2GeL6xAF(),
                L._I(Strings.uFRotuHP7hRsTAFBt6b2F()), //Protect Your Computer
                new Utilizr.WPF.Util.LazyUI(() => new View.Home.CleanUpScan { DataContext = CleanUpScanViewModel }),
                null);
        }
    }
}
