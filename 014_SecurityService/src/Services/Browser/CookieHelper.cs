/*
 * Sets each cookie's IsTrackingCookie flag lazily as it is enumerated, by looking its trimmed host
 * up in TrackingCookieList, and yields the same cookie objects.
 */
using System.Collections.Generic;
using Ipc.Protos.Browser;

namespace SecurityService.Services.Browser
{
    internal class CookieHelper
    {
        internal static IEnumerable<CookieInfo> ScanCookies(List<CookieInfo> cookies)
        {
            foreach (var cookie in cookies)
            {
                cookie.IsTrackingCookie = IsTrackingCookie(cookie);
                yield return cookie;
            }
        }

        /// <summary>
        /// Slashes, spaces and dots are trimmed from both ends first, so ".example.com/" is looked
        /// up as "example.com".
        /// </summary>
        private static bool IsTrackingCookie(CookieInfo c)
        {
            //mirror tracking cookie detection logic with the other product
            return TrackingCookieList.TrackingCookies.ContainsKey(c.Host.Trim('/', ' ', '.'));
        }
    }
}
