/*
 * Flyout menu of default items, with a flag for extra title padding.
 */
namespace GUI.ViewModel.Navigation;

public interface INavigationBarFlyoutDefaultMenu : INavigationBarFlyoutMenu<INavigationBarFlyoutDefaultMenuItem>
{
    bool HasExtraFlyoutMenuTitlePadding { get; }
}
