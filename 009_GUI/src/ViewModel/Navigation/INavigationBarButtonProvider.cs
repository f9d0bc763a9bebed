/*
 * Implemented by view models that own a navigation bar button.
 */
namespace GUI.ViewModel.Navigation;

public interface INavigationBarButtonProvider
{
    INavigationBarButton NavigationBarButton { get; }
}
