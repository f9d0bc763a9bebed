/*
 * Inbox flyout row that heads a date group through InboxGroupTitle.
 */
using GUI.Model;

namespace GUI.ViewModel.Navigation;

public interface INavigationBarFlyoutInboxMenuItemGroup : INavigationBarFlyoutInboxMenuItem
{
    InboxGroupTitle GroupTitle { get; }
}
