/*
 * Supplies the VPN entry for the settings flyout menu. Its view is built through LazyUI with the
 * VpnViewModel as data context, and that view model is created on first access and then reused.
 * The same instance also receives the kill-switch refresh callback.
 */
using GUI.Model;
using GUI.Util;
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using AppMetricSdk.Model;
using metric_geezer;
using Grpc.Core;
using Ipc.Protos.SSApp;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Vpn;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using System.Windows;
using VpnException = Utilizr.Vpn.VpnException;

namespace GUI.ViewModel.Settings;

public class VpnFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

    private VpnViewModel _vpnViewModel;

    /// <summary>
    /// Created on first read and then reused, so the view and the refresh callback share one
    /// instance.
    /// </summary>
    public VpnViewModel VpnViewModel => _vpnViewModel ?? (_vpnViewModel = new VpnViewModel());

    public VpnFlyoutMenuViewModel() 
    {
        // LazyUI receives a factory for the view and a callback that refreshes the view model's
        // kill-switch state; both use VpnViewModel.
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
            k._ac56e2ebea336e52.k._3a5f6e3d1336dbe8,
            k._ac56e2ebea336e52.k._d99582fecf5d0c57,
            k._ac56e2ebea336e52.k._b20bcbcc8f72f4d2,
            L._I(k._965722a35ea4aa15.k._8d5d213cae1b0785),
            new LazyUI(() => new View.Settings.Vpn()
            {
                DataContext = VpnViewModel
            }, null, ui => VpnViewModel.RefreshKillSwitchState(), null),
            null);
    }
}
