namespace Ipc.Protos.Browser
{
    /// <summary>
    /// Source texts (translation keys) of the browser scan summary. The found/removed texts take the
    /// three category labels and the total as arguments {0} to {3}; the tracking cookie texts take the count
    /// as {0}.
    /// </summary>
    internal static class Strings
    {
        public const string Details = "{0} details";
        public const string Number = "items";
        public const string NumHistoryItem = "history items";
        public const string NumCookies = "cookies";
        public const string NumCached = "cached items";
        public const string FoundAll = "{3} item found: {0}, {1}, {2}";
        public const string R_FoundAll = "{3} items found: {0}, {1}, {2}";
        public const string RemovedAll = "{3} item removed: {0}, {1}, {2}";
        public const string R_RemovedAll = "{3} items removed: {0}, {1}, {2}";
        public const string TrackingCookiesFound = "{0} tracking cookie found";
        public const string R_TrackingCookiesFound = "{0} tracking cookies found";
        public const string TrackingCookiesRemoved = "{0} tracking cookie removed";
        public const string R_TrackingCookiesRemoved = "{0} tracking cookies removed";
    }
}
