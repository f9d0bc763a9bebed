/*
 * Disables nullable annotations here and gives this partial class an empty parameterless
 * constructor.
 */
#nullable disable

using AntivirusLibrary;

namespace SecurityService.Services.Browser
{
    public partial class TrackingCookieList
    {
        public TrackingCookieList()
        {
            
        }
    }
}
