namespace SecurityService.Services.Browser
{
    public partial class TrackingCookieList
    {
        /// <summary>
        /// Hosts (without leading dot) whose cookies count as tracking cookies, with the kind of
        /// tracker each belongs to.
        /// </summary>
        public static readonly Dictionary<string, string> TrackingCookies = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "doubleclick.net", "advertising" },
            { "adnxs.com", "advertising" },
            { "adsrvr.org", "advertising" },
            { "advertising.com", "advertising" },
            { "atdmt.com", "advertising" },
            { "bluekai.com", "data broker" },
            { "casalemedia.com", "advertising" },
            { "criteo.com", "advertising" },
            { "demdex.net", "data broker" },
            { "everesttech.net", "advertising" },
            { "exelator.com", "data broker" },
            { "mathtag.com", "advertising" },
            { "openx.net", "advertising" },
            { "outbrain.com", "advertising" },
            { "pubmatic.com", "advertising" },
            { "quantserve.com", "analytics" },
            { "rlcdn.com", "data broker" },
            { "rubiconproject.com", "advertising" },
            { "scorecardresearch.com", "analytics" },
            { "taboola.com", "advertising" },
            { "tapad.com", "data broker" },
            { "turn.com", "advertising" },
            { "yieldmo.com", "advertising" },
        };
    }
}
