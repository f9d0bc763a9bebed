using SecurityService.Configuration.LocalDisk;

namespace SecurityService
{
    /// <summary>
    /// Fixed names the service uses and shares with the app: the IPC pipe, registry values,
    /// log files and the add-on plan codes whose orders are remembered in the UI state.
    /// </summary>
    public static class Constants
    {
        public static class Pipe
        {
            /// <summary>
            /// The named pipe the app connects to; the service listens on it in KestrelSetup.
            /// </summary>
            public const string GUI_NAME = KestrelSetup.NamedPipeName;
        }

        public const string GAME_MODE_MONITOR_LOG_FILE_NAME = "GameModeMonitor";

        /// <summary>
        /// Only shown in a log line, as an example of a configured brand name.
        /// </summary>
        public const string BrandName = "SecurityService";

        public const string LmSoftwareRegistryRoot = @"HKEY_LOCAL_MACHINE\SOFTWARE";
        public const string RegKeyName = "Name";
        public const string RegKeyVersion = "Version";
        public const string RegKeyNumMajor = "MajorVersion";
        public const string RegKeyNumMinor = "MinorVersion";
        public const string RegKeyShortMajor = "VersionMajor";
        public const string RegKeyShortMinor = "VersionMinor";

        public static readonly string PT_VPN = PlanCode.VPN.WithTerm();
        public static readonly string PT_ID_PROTECT = PlanCode.IDENTITYPROTECT.WithTerm();
    }
}
