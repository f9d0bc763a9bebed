using System;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Utilizr.Win.Extensions
{
    public static class FileTimeExtensions
    {
        /// <summary>
        /// The FILETIME as a UTC DateTime.
        /// </summary>
        public static DateTime ToDateTime(this FILETIME fileTime)
        {
            // Each half goes through uint so a low part with its top bit set is not sign-extended
            // over the high part.
            long ticks = ((long)(uint)fileTime.dwHighDateTime << 32) | (uint)fileTime.dwLowDateTime;
            return DateTime.FromFileTimeUtc(ticks);
        }
    }
}
