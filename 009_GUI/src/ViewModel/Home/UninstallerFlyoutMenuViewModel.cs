/*
 * Builds the navigation-bar flyout entry for the uninstaller. The entry's view is a LazyUI whose
 * factory creates the Uninstaller view and binds it to UninstallerViewModel, which is itself
 * created on first read and then reused. Neither the view nor its view model is built until the
 * LazyUI first creates its UI.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using GUI.View.Home;
using GUI.ViewModel.Navigation;
using HelperClient;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home
{
    /// <summary>
    /// Provides the flyout menu item view model for the uninstaller.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Maintainability", checkId: "CA1506:AvoidExcessiveClassCoupling")]
    public class UninstallerFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }
        private UninstallerViewModel? _uninstallerViewModel;
        /// <summary>
        /// Created on first read and cached in the backing field. The view factory below is the
        /// reader, so the view model is only built when the view is.
        /// </summary>
        public UninstallerViewModel UninstallerViewModel => _uninstallerViewModel ?? (_uninstallerViewModel = new UninstallerViewModel(_mainWindowViewModel));

        public UninstallerFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            // The menu text is localised once here through L._I. The analytics name and feature
            // type are passed as XLoc keys.
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                analyticsViewName: XLoc.UninstallerUninstaller,
                icon: IconPath.NavGuiNetworkAccountOtherDevices,
                analyticsViewFeatureType: XLoc.NavUninstallerDesc,
                text: L._I(XLoc.UninstallerMenuTooltip),
                view: new LazyUI(lazyUiInit: () => new Uninstaller { DataContext = UninstallerViewModel })
            );
        }
    }
}
