/*
 * Kinds of home-screen banner, one for each scan, install or setup prompt.
 */
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home;

public enum BannerState
{
    AntivirusScan,
    AdBlockBrowserExtension,
    AntivirusMobile,
    BreachScan,
    CleanupScan,
    CompleteSetup
}
