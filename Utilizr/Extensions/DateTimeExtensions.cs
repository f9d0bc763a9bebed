using System;

namespace Utilizr.Extensions
{
    public static class DateTimeEx
    {
        /// <summary>
        /// Whole seconds since 1970-01-01 UTC (local times are converted to UTC first).
        /// </summary>
        public static long ToUnixTimestamp(this DateTime dateTime)
        {
            var utc = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
            return (long)(utc - DateTime.UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// The unix timestamp (seconds) as text.
        /// </summary>
        public static string ToUnixTimestampString(this DateTime dateTime) => ToUnixTimestamp(dateTime).ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// The same day with the given hour, minute and second (a null hour keeps the hour, a null
        /// minute or second is 0, so an hour alone means that hour sharp; milliseconds are dropped).
        /// </summary>
        public static DateTime SetTime(this DateTime dateTime, int? hour, int? minute, int? second)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day,
                hour ?? dateTime.Hour, minute ?? 0, second ?? 0, dateTime.Kind);
        }

        /// <summary>
        /// The next date falling on that weekday (the date itself counts when includeToday).
        /// isToday tells whether that date is the date itself.
        /// </summary>
        public static DateTime GetNextDay(this DateTime dateTime, DayOfWeek day, bool includeToday, out bool isToday)
        {
            int days = ((int)day - (int)dateTime.DayOfWeek + 7) % 7;
            if (days == 0 && !includeToday)
                days = 7;
            isToday = days == 0;
            return dateTime.AddDays(days);
        }

        /// <summary>
        /// Whole calendar months from the date to the later date (0 when later is not a month on).
        /// </summary>
        public static int TotalMonths(this DateTime from, DateTime later)
        {
            int months = (later.Year - from.Year) * 12 + later.Month - from.Month;
            if (later.Day < from.Day || (later.Day == from.Day && later.TimeOfDay < from.TimeOfDay))
                months--;
            return Math.Max(0, months);
        }

        /// <summary>
        /// Whole calendar years from the date to the later date.
        /// </summary>
        public static int TotalYears(this DateTime from, DateTime later) => TotalMonths(from, later) / 12;

        /// <summary>
        /// The DateTime of a unix timestamp (seconds), as UTC, or converted to local time for
        /// DateTimeKind.Local.
        /// </summary>
        public static DateTime ToDateTime(this long unixTimestamp, DateTimeKind kind = DateTimeKind.Utc)
        {
            var utc = DateTime.UnixEpoch.AddSeconds(unixTimestamp);
            switch (kind)
            {
                case DateTimeKind.Local:
                    return utc.ToLocalTime();
                case DateTimeKind.Unspecified:
                    return DateTime.SpecifyKind(utc, DateTimeKind.Unspecified);
                default:
                    return utc;
            }
        }
    }
}
