/*
 * Date buckets for inbox groups; INavigationBarFlyoutInboxMenuItemGroup.GroupTitle returns one of
 * them.
 */
namespace GUI.Model;

public enum InboxGroupTitle
{
    Today,
    Yesterday,
    Week,
    LastWeek,
    Month,
    LastMonth,
    Year,
    Older
}
