/*
 * Base state of a flyout item: active, enabled, and whether it appears in the menu.
 */
namespace GUI.ViewModel.Navigation;

public interface INavigationBarFlyoutMenuItem
{
    bool IsActive { get; set; }

    bool IsEnabled { get; set; }

    bool ShowInFlyoutMenu { get; set; }
}
