/*
 * Describes the gaming mode entry in the settings navigation flyout. The constructor builds the
 * menu entry from analytics names and a translatable display name, and gives it a LazyUI factory
 * that creates the GamingMode view only when needed. That view is bound to one
 * GamingModeViewModel, which is created on first access and then reused.
 */
using System.Windows;
using GUI.Util;
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

using static Utilizr.Globalisation.L;

namespace GUI.ViewModel.Settings;

public class GamingModeFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    private GamingModeViewModel _gamingModeViewModel;

    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

    public GamingModeViewModel GamingModeViewModel => _gamingModeViewModel ??= new GamingModeViewModel();

    public GamingModeFlyoutMenuViewModel()
    {
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
            Strings.GS_GAMINGMODE_PAGE_ANALYTICS_VIEW_NAME(),
            WebAnalyticsHelper.AnalyticsLocale,
            Strings.GS_GAMINGMODE_PAGE_MENU_ITEM_ANALYTICS_NAME(),
            _I(Strings.GS_GAMINGMODE_PAGE_MENU_ITEM_DISPLAYNAME),
            new LazyUI(() => new GamingMode() { DataContext = GamingModeViewModel }));
    }
}
