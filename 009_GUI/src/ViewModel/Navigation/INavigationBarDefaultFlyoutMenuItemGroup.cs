namespace GUI.ViewModel.Navigation;

/// <summary>
/// A heading that groups the entries below it in a default flyout menu; it is not a page.
/// </summary>
public interface INavigationBarDefaultFlyoutMenuItemGroup : INavigationBarFlyoutDefaultMenuItem
{
}
