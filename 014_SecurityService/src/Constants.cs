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

        /// <summary>
        /// Release channel names of the previous app's settings file.
        /// </summary>
        public const string APP_RELEASE_CHANNEL_BETA = "beta";
        public const string APP_RELEASE_CHANNEL_STAGING = "staging";

        /// <summary>
        /// Signing certificate thumbprint the service's parent process must carry; the child
        /// exits when its parent's differs.
        /// </summary>
        public const string SSAppCertificateThumbprint = "3F6A9C1D2B7E8F4051A6C3D9E2B4F7A8C0D1E5F6";

        /// <summary>
        /// Logged with exceptions nothing more specific is known about.
        /// </summary>
        public const string UnexpectedErrorMessage = "Unexpected error";

        public static class GeneralDataIE
        {
            /// <summary>
            /// Starting value of the stored versions and ids, before the first one is received.
            /// </summary>
            public const string OriginalE3Version = "";
        }

        public static readonly string PT_VPN = PlanCode.VPN.WithTerm();
        public static readonly string PT_ID_PROTECT = PlanCode.IDENTITYPROTECT.WithTerm();
    }
}
