/*
 * Provides the general settings entry for the navigation flyout. The menu entry is built once, and
 * its LazyUI creates the General view on demand, bound to a GeneralViewModel created on first
 * access with this object as its owner. The init and release callbacks call BeforeUiShown and
 * BeforeUiRemoved, which pairs the event subscriptions the view model holds while the view is
 * visible.
 */
using System.Windows;
using GUI.Util;
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Settings;

using static Utilizr.Globalisation.L;

public class GeneralFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    private GeneralViewModel _generalViewModel;

    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

    public GeneralViewModel GeneralViewModel => _generalViewModel ??= new GeneralViewModel(this);

    public GeneralFlyoutMenuViewModel()
    {
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
            Strings.GS_GENERAL_PAGE_ANALYTICS_VIEW_NAME(),
            WebAnalyticsHelper.AnalyticsLocale,
            Strings.GS_GENERAL_PAGE_MENU_ITEM_ANALYTICS_NAME(),
            _I(Strings.GS_GENERAL_PAGE_MENU_ITEM_DISPLAYNAME),
            new LazyUI(() => new General() { DataContext = GeneralViewModel },
                onUiInit: ui =>
                {
                    GeneralViewModel.BeforeUiShown();
                },
                onUiRelease: () =>
                {
                    GeneralViewModel.BeforeUiRemoved();
                }));
    }
}
