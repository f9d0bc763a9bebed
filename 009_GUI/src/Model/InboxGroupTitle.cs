/*
 * Names the time buckets used to group inbox entries, and maps each bucket to its translatable
 * heading.
 */
using Utilizr.Globalisation;

namespace GUI.Model
{
    public enum InboxGroupTitle
    {
        Unset,
        Today,
        Yesterday,
        Week,
        LastWeek,
        Month,
        LastMonth,
        Year,
        Older
    }

    public static class InboxGroupTitleEx
    {
        public static ITranslatable ToITranslatable(this InboxGroupTitle groupTitle)
        {
            switch (groupTitle)
            {
                case InboxGroupTitle.Today:
                    return UI.MASTER_FIH_Grouping_Today;
                case InboxGroupTitle.Yesterday:
                    return UI.MASTER_FIH_Grouping_Yesterday;
                case InboxGroupTitle.Week:
                    return UI.MASTER_FIH_Grouping_ThisWeek;
                case InboxGroupTitle.LastWeek:
                    return UI.MASTER_FIH_Grouping_LastWeek;
                case InboxGroupTitle.Month:
                    return UI.MASTER_FIH_Grouping_ThisMonth;
                case InboxGroupTitle.LastMonth:
                    return UI.MASTER_FIH_Grouping_LastMonth;
                case InboxGroupTitle.Year:
                    return UI.MASTER_FIH_Grouping_ThisYear;
                // Unset and Older have no case of their own. They share the default heading
                // MASTER_FIH_Grouping_All, as would any undefined value.
                default:
                    return UI.MASTER_FIH_Grouping_All;
            }
        }
    }
}
