namespace SecurityService
{
    /// <summary>
    /// Fixed texts the app state writes into its logs and exception messages.
    /// </summary>
    internal static class LanguageKeys
    {
        public static class Common
        {
            /// <summary>
            /// Written where a value is not known.
            /// </summary>
            public const string UnknownString = "unknown";
        }

        public static class LogInfo
        {
            /// <summary>
            /// Fragments that end a longer log sentence, hence lower case and no full stop.
            /// </summary>
            public const string PostAvEngineRepair = "after the AV engine repair";
            public const string DueToAvEngineNotLoading = "because the AV engine did not load";
            public const string StartingAntivirusEnableStateUpdate = "Starting antivirus enable state update";
            public const string EndingAntivirusEnableStateUpdate = "Ending antivirus enable state update";
            public const string SkippingAntivirusEnableStateUpdate = "Skipping antivirus enable state update";
        }

        public static class ExceptionMessage
        {
            public const string ExceptionSettingRealtimeState = "Exception setting the real-time protection state";
            public const string ExceptionSettingWebshieldState = "Exception setting the web shield state";
            public const string ExceptionUpdatingOnDemandCloudScanning = "Exception updating on-demand cloud scanning";
            public const string NotificationDatabaseErrorLoadingBlacklist = "Notification database: error loading the blacklist";
        }
    }

    /// <summary>
    /// Why the antivirus state is updated for the account state; passed on as the log text.
    /// </summary>
    internal static class AccountStateChangeAction
    {
        /// <summary>
        /// Lower case because each is set into a longer log line.
        /// </summary>
        public const string LoggedOut = "logged out";
        public const string DataSynced = "account data synced";
        public const string UpgradedToTrial = "upgraded to trial";
        public const string UpgradedToPaid = "upgraded to paid";
        public const string TrialStarted = "trial started";
        public const string TrialEnded = "trial ended";
        public const string Expired = "expired";
        public const string Ended = "ended";
        public const string Deactivated = "deactivated";
    }
}
