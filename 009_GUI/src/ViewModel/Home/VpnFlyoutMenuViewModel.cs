/*
 * Builds the navigation-bar flyout entry for the VPN section and owns the VpnViewModel behind it.
 * The entry's view is a LazyUI that creates the Vpn view on demand and binds it to VpnViewModel,
 * which is itself created on first read and is given both the main window model and this menu
 * model.
 */
using Brand;
using GUI.Util;
using GUI.View.Home;
using GUI.ViewModel.Navigation;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home;

public class VpnFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    private VpnViewModel? _vpnViewModel;
    private readonly MainWindowViewModel _mainWindowViewModel;

    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

    /// <summary>
    /// Created on first read and reused afterwards, so the view, its show and release hooks, and
    /// any other caller all share one instance.
    /// </summary>
    public VpnViewModel VpnViewModel => _vpnViewModel ??= new VpnViewModel(_mainWindowViewModel, this);

    public VpnFlyoutMenuViewModel(MainWindowViewModel mainViewModel) : base()
    {
        _mainWindowViewModel = mainViewModel;

        // The LazyUI hooks forward view creation and release to BeforeUiShown and BeforeUiRemoved
        // on that same cached model.
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(ticon.Touch, TopSidebarStatus.TopSidebarStatus_Vpn, nameof(GUI.Icons.navbar.vpn), Loadable<Brand.Config>.Instance.VpnBrandDisplayName.WrapAsTranslatable(),
            view: new LazyUI(() => new Vpn { DataContext = VpnViewModel }, onUiInit: ui => VpnViewModel.BeforeUiShown(), onUiRelease: () => VpnViewModel.BeforeUiRemoved())
        );
    }
}
