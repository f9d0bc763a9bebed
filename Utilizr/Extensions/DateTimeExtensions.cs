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
    }
}
