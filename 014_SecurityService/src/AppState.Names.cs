namespace SecurityService
{
    public partial class AppState
    {
        // The pieces of this class log under the one category LOG_CAT, named differently in each.
        private const string LogTag = LOG_CAT;
        private const string Module = LOG_CAT;
        private const string CN = LOG_CAT;

        /// <summary>
        /// A data breach result kept for the app; cleared (and the app told) after each scan.
        /// </summary>
        private object _cachedDataBreachScanByEmailResult;

        /// <summary>
        /// Logs which account polling method ran.
        /// </summary>
        private static class Logger
        {
            public static void Info(System.Reflection.MethodBase method) => Utilizr.Logging.Log.Info(LOG_CAT, method?.Name);
        }
    }

    /// <summary>
    /// Log prefixes of the app state's API hooks.
    /// </summary>
    internal static class AppStateLc
    {
        public const string APIClient_LicenseInformationRequestCompleteHook = "APIClient.LicenseInformationRequest hook:";
    }
}
