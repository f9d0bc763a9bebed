/*
 * Builds the navigation-bar flyout entry for the virus vault. One LazyUI container is used both as
 * the entry's view and as the VirusVaultContainerView property. The VirusVaultViewModel is created
 * on first access from the main window view model, this instance and the antivirus scan flyout
 * view model. The LazyUI hooks tell that view model when its view is built and when it is
 * released.
 */
using System.Diagnostics.CodeAnalysis;
using GUI.View.Home;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home
{
    /// <summary>
    /// Provides the flyout menu item viewmodel for the virus vault component.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Maintainability", checkId: "CA1506:AvoidExcessiveClassCoupling", Justification = "By design")]
    public class VirusVaultFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly AntivirusScanFlyoutMenuViewModel _antivirusScanFlyoutMenuViewModel;
        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        private VirusVaultViewModel? _virusVaultViewModel;
        /// <summary>
        /// Created and cached on first read. It depends on both injected fields, which the
        /// constructor assigns before any LazyUI callback can run.
        /// </summary>
        public VirusVaultViewModel VirusVaultViewModel => _virusVaultViewModel ?? (_virusVaultViewModel = new VirusVaultViewModel(_mainWindowViewModel, this, _antivirusScanFlyoutMenuViewModel));

        public LazyUI VirusVaultContainerView { get; }

        public VirusVaultFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel, AntivirusScanFlyoutMenuViewModel antivirusScanFlyoutMenuViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _antivirusScanFlyoutMenuViewModel = antivirusScanFlyoutMenuViewModel;
            // The init hook ignores the created UI and only calls BeforeUiShown. The release hook
            // calls BeforeUiRemoved. Each hook reads VirusVaultViewModel, so it creates the view
            // model if it does not exist yet.
            VirusVaultContainerView = new LazyUI(
                lazyUiInit: () => new VirusVault { DataContext = VirusVaultViewModel },
                onUiInit: ui => VirusVaultViewModel.BeforeUiShown(),
                onUiRelease: () => VirusVaultViewModel.BeforeUiRemoved()
            );

            // Receives the same container instance as VirusVaultContainerView, so the menu entry
            // and the property share one view and its hooks.
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                analyticsViewName: XLoc.VirusVaultHeader,
                icon: IconPath.NavGuiNetworkAccountOtherDevices,
                analyticsViewFeatureType: XLoc.NavVirusVaultDesc,
                text: L._I(XLoc.VirusVaultToolTip),
                view: VirusVaultContainerView
            );
        }
    }
}
