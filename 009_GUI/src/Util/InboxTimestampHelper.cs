using System;
using System.Collections.Generic;
using GUI.Model;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;

namespace GUI.Util
{
    public static class InboxTimestampHelper
    {
        public static bool SHOW_DEBUG_VALUES = false;
        private static bool _firstDayErrorLogged = false;

        /// <summary>
        /// Generates a local DateTime threshold for the start of a specified inbox group period.
        /// Used for grouping messages (e.g., "Today", "Yesterday", "This Week") based on their timestamps.
        /// </summary>
        /// <param name="titleType">The target inbox period (Today, Yesterday, Week, LastWeek, Month, LastMonth, Year, Older).</param>
        /// <param name="nowLocalTestDate">For testing, the local current date; uses now if null.</param>
        /// <returns>DateTime representing the start of the specified period in local time.</returns>
        public static DateTime GenerateThresholdLocal(InboxGroupTitle titleType, DateTime? nowLocalTestDate = null)
        {
            // Every threshold is counted from local midnight of the current day. Passing a test
            // date lets grouping be checked against a fixed "now".
            var DATE_NOW = nowLocalTestDate ?? DateTime.Now;
            var NOW_LOCAL = new DateTime(DATE_NOW.Year, DATE_NOW.Month, DATE_NOW.Day, 0, 0, 0, DateTimeKind.Local);
            var TOMORROW = NOW_LOCAL.AddDays(1);
            // The "Today" threshold is the next midnight, so anything before it counts as today or
            // earlier.
            if (titleType == InboxGroupTitle.Today) return TOMORROW;

            var YESTERDAY = TOMORROW.AddDays(-1);
            if (titleType == InboxGroupTitle.Yesterday) return YESTERDAY;
            var WEEK_START = GetFirstDayOfWeek();
            // Finds the start of this week. If yesterday is the culture's first weekday it is used
            // as the start, otherwise the day before yesterday.
            var THIS_WEEK_START = YESTERDAY.DayOfWeek == WEEK_START ? YESTERDAY : YESTERDAY.AddDays(-1);
            if (titleType == InboxGroupTitle.Week) return THIS_WEEK_START;

            // Gets the first-weekday date relative to this week's start. The out flag is not read
            // here.
            var LAST_WEEK_END = THIS_WEEK_START.GetNextDay(WEEK_START, false, out bool weekCrossesCalendarBoundary);
            bool weekStartsAboveToday = LAST_WEEK_END == YESTERDAY; // no days between weeks so last week starts 'today'
            // Moves the boundary back one day when last week would otherwise begin at yesterday.
            // The later offsets of -6 instead of -7 make up for this shift.
            if (weekStartsAboveToday) LAST_WEEK_END = LAST_WEEK_END.AddDays(-1); // so last week doesn't start 'today'
            if (titleType == InboxGroupTitle.LastWeek) return LAST_WEEK_END;

            var THIS_MONTH = LAST_WEEK_END.AddDays(weekStartsAboveToday ? -6 : -7);
            // "This month" must not reach into the previous calendar month, so it is clamped to
            // the 1st of the current month.
            if (THIS_MONTH.Month != NOW_LOCAL.Month) THIS_MONTH = new DateTime(NOW_LOCAL.Year, NOW_LOCAL.Month, 1, 0, 0, 0, DateTimeKind.Local);
            if (titleType == InboxGroupTitle.Month) return THIS_MONTH;

            var LAST_MONTH_START = new DateTime(NOW_LOCAL.Year, NOW_LOCAL.Month, 1, 0, 0, 0, DateTimeKind.Local);
            // Uses a week before last week's boundary when that boundary is already at or before
            // the 1st of this month. Otherwise the 1st of this month marks where last month ends.
            if (titleType == InboxGroupTitle.LastMonth) return LAST_WEEK_END <= LAST_MONTH_START ? LAST_WEEK_END.AddDays(weekStartsAboveToday ? -6 : -7) : LAST_MONTH_START;

            if (titleType == InboxGroupTitle.Year)
            {
                var lastMonth = LAST_MONTH_START.AddMonths(-1);
                // In January the previous month lies in last year, so the threshold is clamped to
                // 1 January of this year.
                return lastMonth.Year != NOW_LOCAL.Year ? new DateTime(NOW_LOCAL.Year, 1, 1, 0, 0, 0, DateTimeKind.Local) : lastMonth;
            }

            var fLastYear = new DateTime(NOW_LOCAL.Year, 1, 1, 0, 0, 0, DateTimeKind.Local);
            // If the month start lies on or before 1 January, "Older" starts a month earlier, in
            // December, so the year group stays non-empty.
            if (LAST_MONTH_START <= fLastYear) fLastYear = fLastYear.AddMonths(-1);

            return fLastYear;
        }

        private static DayOfWeek GetFirstDayOfWeek()
        {
            try
            {
                return System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            }
            catch (Exception e)
            {
                // Logs the failure only once per process, since this runs for every message that
                // gets grouped.
                if (!_firstDayErrorLogged)
                {
                    Log.Error("ValidateWhereTileGoesIntoGroup", $"Failed to get culture {e.Message}");
                    _firstDayErrorLogged = true;
                }
                // Falls back to Monday as the first day of the week if the culture cannot be read.
                return DayOfWeek.Monday;
            }
        }

        /// <summary>
        /// Determines the inbox group title for a given local message creation timestamp.
        /// Identifies the appropriate period (Today, Yesterday, Week, etc.) based on recency relative to thresholds.
        /// </summary>
        /// <param name="localMessageCreation">The local DateTime of the message creation.</param>
        /// <param name="localTestDateTime">For testing, the local current date; uses now if null.</param>
        /// <returns>The InboxGroupTitle enum value for grouping (e.g., Today if within current day).</returns>
        public static InboxGroupTitle InboxGroupTitleFromTimestamp(DateTime localMessageCreation, DateTime? localTestDateTime = null)
        {
            var YESTERDAY = GenerateThresholdLocal(InboxGroupTitle.Yesterday, localTestDateTime);
            // Checks run from newest to oldest. Each return maps a threshold to the group for
            // messages newer than it, so the order of the checks matters.
            if (localMessageCreation >= YESTERDAY)
            {
                return InboxGroupTitle.Today;
            }

            var WEEK = GenerateThresholdLocal(InboxGroupTitle.Week, localTestDateTime);
            if (localMessageCreation >= WEEK)
            {
                return InboxGroupTitle.Yesterday;
            }

            // When the week start is not before yesterday's threshold, this week adds nothing to
            // "Yesterday". One more day back is then still reported as Yesterday.
            bool weekAheadOfYesterday = WEEK >= YESTERDAY;
            if (weekAheadOfYesterday)
            {
                var TOMORROW = YESTERDAY.AddDays(-1);
                if (localMessageCreation >= TOMORROW)
                {
                    return InboxGroupTitle.Yesterday;
                }
            }

            var LAST_WEEK = GenerateThresholdLocal(InboxGroupTitle.LastWeek, localTestDateTime);
            if (localMessageCreation >= LAST_WEEK)
            {
                return InboxGroupTitle.Week;
            }

            var MONTH = GenerateThresholdLocal(InboxGroupTitle.Month, localTestDateTime);
            if (localMessageCreation >= MONTH)
            {
                return InboxGroupTitle.LastWeek;
            }

            // because "last week" can still count as a part of "this month", otherwise shift everything to "more than a week ago"
            if (MONTH >= LAST_WEEK)
            {
                const double CHUNK_OVERLAP_THRESHOLD = 7; // 1 week
                // Once this month's threshold has reached last week's, messages up to 7 days older
                // than LAST_WEEK still go to LastWeek. The window is 6 days when the week boundary
                // was shifted.
                double numberOfDaysOverlap = (LAST_WEEK - localMessageCreation).TotalDays;
                if (numberOfDaysOverlap <= (weekAheadOfYesterday ? (CHUNK_OVERLAP_THRESHOLD - 1) : CHUNK_OVERLAP_THRESHOLD))
                    return InboxGroupTitle.LastWeek;
            }

            var LAST_MONTH = GenerateThresholdLocal(InboxGroupTitle.LastMonth, localTestDateTime);
            if (localMessageCreation >= LAST_MONTH)
            {
                // When the month and last-month thresholds are the same, a message from an earlier
                // calendar month is put under LastMonth instead of Month.
                if (MONTH == LAST_MONTH && localMessageCreation.Month != MONTH.Month)
                    return InboxGroupTitle.LastMonth;

                return InboxGroupTitle.Month;
            }

            var YEAR = GenerateThresholdLocal(InboxGroupTitle.Year, localTestDateTime);
            if (localMessageCreation >= YEAR)
            {
                return InboxGroupTitle.LastMonth;
            }

            if (YEAR >= LAST_MONTH)
            {
                // When the year threshold has reached last month's, the start of last month is
                // worked out again so January still shows December messages.
                var lastMonthBegins = LAST_MONTH.Day == 1 ? LAST_MONTH.AddMonths(-1) : new DateTime(LAST_MONTH.Year, LAST_MONTH.Month, 1, 0, 0, 0, DateTimeKind.Local);
                if (localMessageCreation >= lastMonthBegins)
                {
                    return InboxGroupTitle.LastMonth;
                }
            }

            var OLDER = GenerateThresholdLocal(InboxGroupTitle.Older, localTestDateTime);
            if (localMessageCreation >= OLDER)
            {
                return InboxGroupTitle.Year;
            }

            return InboxGroupTitle.Older;
        }

        /// <summary>
        /// Converts a local DateTime to a user-friendly age string (e.g., "2 hours ago").
        /// Handles relative time units from seconds to years, including month boundaries for accuracy.
        /// </summary>
        /// <param name="dtLocal">The local DateTime to compute age from.</param>
        /// <returns>Localized string representing the time elapsed since dtLocal (e.g., "1 month ago").</returns>
        public static string InboxAgeFromTimestamp(DateTime dtLocal)
        {
            var DATE_NOW = DateTime.Now;
            TimeSpan difference = DATE_NOW - dtLocal;
            // Each branch picks the largest unit that is still below one of the next. Example: 90
            // minutes gives "1 hour ago", and 10 days gives "1 week ago".
            if (difference.TotalSeconds < 60)
                return L._("just now");
            else if (difference.TotalMinutes < 60)
                return L._P("{0} minute ago", "{0} minutes ago", (int)difference.TotalMinutes, (int)difference.TotalMinutes);
            else if (difference.TotalHours < 24)
                return L._P("{0} hour ago", "{0} hours ago", (int)difference.TotalHours, (int)difference.TotalHours);
            else if (difference.TotalDays < 7)
                return L._P("{0} day ago", "{0} days ago", (int)difference.TotalDays, (int)difference.TotalDays);
            // Past a week, calendar months and years are used instead of fixed day counts, so
            // month lengths are handled correctly.
            var totalMonths = dtLocal.TotalMonths(DATE_NOW);
            if (totalMonths < 1)
                return L._P("{0} week ago", "{0} weeks ago", (int)(difference.TotalDays / 7), (int)(difference.TotalDays / 7));
            var totalYears = dtLocal.TotalYears(DATE_NOW);
            if (totalYears < 1)
                return L._P("{0} month ago", "{0} months ago", totalMonths, totalMonths);

            return L._P("{0} year ago", "{0} years ago", totalYears, totalYears);
        }

        public static string DurationText(long scanDurationSeconds)
        {
            // Example: 3725 seconds gives "1 hour 2 mins 5 secs". Zero-valued units are left out,
            // and a total of 0 becomes "0 secs".
            var elapsed = TimeSpan.FromSeconds(scanDurationSeconds);

            List<string> units = new List<string>();
            if (elapsed.Days > 0) units.Add(L._P("{0} day", "{0} days", elapsed.Days, elapsed.Days));
            if (elapsed.Hours > 0) units.Add(L._P("{0} hour", "{0} hours", elapsed.Hours, elapsed.Hours));
            if (elapsed.Minutes > 0) units.Add(L._P("{0} min", "{0} mins", elapsed.Minutes, elapsed.Minutes));
            if (elapsed.Seconds > 0) units.Add(L._P("{0} sec", "{0} secs", elapsed.Seconds, elapsed.Seconds));

            if (units.Count < 1) return L._P("{0} sec", "{0} secs", 0, 0);
            if (units.Count < 2) return units[0];
            return string.Join(" ", units);
        }
    }
}
