/*
 * Internal provider that exposes a flyout menu typed by the base item.
 */
namespace GUI.ViewModel.Navigation;

internal interface INavigationBarFlyoutMenuProvider
{
    INavigationBarFlyoutMenu<INavigationBarFlyoutMenuItem> FlyoutMenu { get; }
}
