namespace SystemTools.DiskCleaner.Cleaners
{
    /// <summary>
    /// Folders (relative to WinDir or LocalAppData) and file name parts of the Windows logs cleaner.
    /// Name parts are upper case, because the cleaner compares upper-cased file names with them.
    /// </summary>
    public static class FileAttributeConstants
    {
        public const string LogFilesPathFromWinDir = "Logs";
        public const string DebugPath = "debug";
        public const string PantherPath = "Panther";
        public const string SecurityLogsPath = @"Security\Logs";
        public const string InfPath = "INF";
        /// <summary>
        /// Where the Windows timeline keeps its activity database.
        /// </summary>
        public const string LocalAppDataDebugPath = "ConnectedDevicesPlatform";

        public const string LogExtension = ".LOG";
        public const string EtlExtension = ".ETL";
        public const string SetupActPrefix = "SETUPACT";
        public const string SetupErrPrefix = "SETUPERR";
        public const string TimelineDbFileName = "ACTIVITIESCACHE.DB";
        public const string TimelineDbWalFileName = "ACTIVITIESCACHE.DB-WAL";
    }
}
