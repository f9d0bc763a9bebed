/*
 * Inbox message kinds, matching by name InboxFilterType's values other than All.
 */
namespace GUI.ViewModel.Navigation;

public enum InboxMessageCategory
{
    Notification,
    ActivityLog
}
