/*
 * Signature for changes of the active flyout item: whether the user caused it, plus the old and
 * new items.
 */
namespace GUI.ViewModel.Navigation;

public delegate void NavigationFlyoutMenuItemChangedDelegate(bool userInitiated, INavigationBarFlyoutMenuItem oldActive, INavigationBarFlyoutMenuItem newActive);
