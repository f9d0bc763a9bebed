/*
 * Covariant provider of a flyout menu item, so providers of derived item types convert upward.
 */
namespace GUI.ViewModel.Navigation;

public interface INavigationBarFlyoutMenuItemProvider<out T> where T : INavigationBarFlyoutMenuItem
{
    T NavigationBarMenuItem { get; }
}
