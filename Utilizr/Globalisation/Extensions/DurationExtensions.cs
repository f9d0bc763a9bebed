using System;
using System.Collections.Generic;

namespace Utilizr.Globalisation.Extensions
{
    public static class DurationExtensions
    {
        /// <summary>
        /// Translated duration such as "1 hour 30 minutes", using units no larger than maxUnit.
        /// Zero gives "0 minutes".
        /// </summary>
        public static string ToDurationFromMilliseconds(this long milliseconds, MaxDurationUnit maxUnit = MaxDurationUnit.Day)
        {
            // Negatives count as zero, and the milliseconds below a second are dropped.
            var span = TimeSpan.FromMilliseconds(Math.Max(0, milliseconds));
            var parts = new List<string>();

            long days = 0, hours, minutes, seconds;
            // Units above maxUnit fold into the largest one allowed: 26 hours with max Hour gives
            // "26 hours", and 90 minutes with max Minute gives "90 minutes".
            if (maxUnit >= MaxDurationUnit.Day)
            {
                days = (long)span.TotalDays;
                hours = span.Hours;
            }
            else
            {
                hours = (long)span.TotalHours;
            }

            if (maxUnit >= MaxDurationUnit.Hour)
                minutes = span.Minutes;
            else
            {
                hours = 0;
                minutes = (long)span.TotalMinutes;
            }

            if (maxUnit >= MaxDurationUnit.Minute)
                seconds = span.Seconds;
            else
            {
                minutes = 0;
                seconds = (long)span.TotalSeconds;
            }

            if (days > 0) parts.Add(L._P("{0} day", "{0} days", days, days));
            if (hours > 0) parts.Add(L._P("{0} hour", "{0} hours", hours, hours));
            if (minutes > 0) parts.Add(L._P("{0} minute", "{0} minutes", minutes, minutes));
            if (seconds > 0) parts.Add(L._P("{0} second", "{0} seconds", seconds, seconds));

            // With nothing to show, the text is "0 seconds" when max is Second and "0 minutes"
            // otherwise.
            if (parts.Count == 0)
                parts.Add(maxUnit == MaxDurationUnit.Second
                    ? L._P("{0} second", "{0} seconds", 0, 0)
                    : L._P("{0} minute", "{0} minutes", 0, 0));

            return string.Join(" ", parts);
        }
    }
}
