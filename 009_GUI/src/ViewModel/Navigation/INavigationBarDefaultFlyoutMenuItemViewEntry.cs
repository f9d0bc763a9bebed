/*
 * Flyout menu item that shows an in-app view. It has primary and secondary icons, a settable view
 * with a ViewChanged event that passes the item, an unsaved-changes flag, and analytics view info.
 */
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Navigation;

public interface INavigationBarDefaultFlyoutMenuItemViewEntry : INavigationBarFlyoutDefaultMenuItem, IAnalyticsTrackView
{
    delegate void DefaultFlyoutMenuItemViewChangedDelegate(INavigationBarDefaultFlyoutMenuItemViewEntry flyoutMenuItem);

    event DefaultFlyoutMenuItemViewChangedDelegate ViewChanged;

    string IconPrimary { get; }

    string IconSecondary { get; }
    
    LazyUI View { get; set; }

    bool HasUnsavedChanged { get; set; }
}
