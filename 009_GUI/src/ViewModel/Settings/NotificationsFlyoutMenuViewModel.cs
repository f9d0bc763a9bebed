/*
 * Provides the notifications entry for the settings navigation flyout. It keeps the main window
 * view model so it can pass it to the NotificationsViewModel, which is created on first access and
 * then reused. The LazyUI creates the Notifications view only on demand and calls BeforeUiShown on
 * that view model when the view is initialised.
 */
using System.Windows;
using GUI.Util;
using GUI.View.Settings;
using GUI.ViewModel.Navigation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

using static Utilizr.Globalisation.L;

namespace GUI.ViewModel.Settings;

public class NotificationsFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    private NotificationsViewModel _notificationsViewModel;
    private readonly MainWindowViewModel _mainWindowViewModel;

    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

    public NotificationsViewModel NotificationsViewModel => _notificationsViewModel ??= new NotificationsViewModel(_mainWindowViewModel);

    public NotificationsFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
    {
        // Must be assigned before NotificationsViewModel is first read, since its lazy creation
        // passes this field on.
        _mainWindowViewModel = mainWindowViewModel;
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
            Strings.GS_NOTIFICATIONS_PAGE_ANALYTICS_VIEW_NAME(),
            WebAnalyticsHelper.AnalyticsLocale,
            Strings.GS_NOTIFICATIONS_PAGE_MENU_ITEM_ANALYTICS_NAME(),
            _I(Strings.GS_NOTIFICATIONS_PAGE_MENU_ITEM_DISPLAYNAME),
            new LazyUI(() => new Notifications() { DataContext = NotificationsViewModel },                
                onUiInit: ui =>
                {
                    NotificationsViewModel.BeforeUiShown();
                }));
    }
}
