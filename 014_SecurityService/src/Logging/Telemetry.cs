namespace SecurityService
{
    /// <summary>
    /// Names the IPC services put in their metrics, operation names and log lines.
    /// </summary>
    internal static class Telemetry
    {
        public const string AppName = "security-service";
        public const string PropsName = "app_name";
        public const string HelperClassName = "app-uninstaller";
        public const string BehaviourName_Help = "uninstall-app";
        public const string ActionName_Uninstall = "uninstall";
        public const string UninstallAppOperationName = "UninstallApp";
        public const string UninstallProgressOperationName = "UninstallProgress";

        public const string InboxLogCategory = "inbox";
        public const string EntriesMarkAsReadFailed = "Could not mark the inbox entries as read";
        /// <summary>
        /// Joined as prefix, count formatted with N0, then suffix; the spaces at the joins are in
        /// these strings, e.g. 1234 gives "Marked 1,234 inbox entries as read" under an English
        /// culture.
        /// </summary>
        public const string AllEntriesMarkedAsReadText = "Marked ";
        public const string MarkedCountFormat = "N0";
        public const string AllEntriesMarkedAsReadSuffix = " inbox entries as read";
    }
}
