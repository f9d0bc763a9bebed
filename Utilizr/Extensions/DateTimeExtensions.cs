using System;

namespace Utilizr.Extensions
{
    public static class DateTimeExtensions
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
