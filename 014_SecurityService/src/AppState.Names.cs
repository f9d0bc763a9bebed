namespace SecurityService
{
    public partial class AppState
    {
        // The pieces of this class log under the one category LOG_CAT, named differently in each.
        private const string LogTag = LOG_CAT;
        private const string Module = LOG_CAT;
        private const string CN = LOG_CAT;

        /// <summary>
        /// Format of the dates the service stores in the account API's records.
        /// </summary>
        public const string API_DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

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
