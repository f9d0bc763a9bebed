/*
 * Names the inbox filters; INavigationBarFlyoutInboxMenu.SelectedFilter holds one of these values.
 */
namespace GUI.Model;

public enum InboxFilterType
{
    All,
    Notification,
    ActivityLog
}
