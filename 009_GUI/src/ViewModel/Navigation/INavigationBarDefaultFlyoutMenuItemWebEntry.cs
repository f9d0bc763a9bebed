/*
 * Flyout menu item for a web link, with icons, WebAnalyticsInfo and the SS_URL_ORIGIN that tags
 * it.
 */
using GUI.Util;

namespace GUI.ViewModel.Navigation;

public interface INavigationBarDefaultFlyoutMenuItemWebEntry : INavigationBarFlyoutDefaultMenuItem
{
    string IconPrimary { get; }

    string IconSecondary { get; }

    WebAnalyticsInfo WebAnalyticsInfo { get; }

    SS_URL_ORIGIN Origin { get; }
}
