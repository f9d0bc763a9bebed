using Ipc.Util;

namespace SecurityService
{
    /// <summary>
    /// Command-line switch names of the service process and the fixed texts the service logs. The
    /// switch names the parent passes to its child come from Globals, so both sides read the same
    /// value.
    /// </summary>
    internal static class Strings
    {
        public const string InstallSwitch = "/install";
        public const string UninstallSwitch = "/uninstall";
        public const string UninstallForInstallSwitch = "/uninstallforinstall";
        public const string KeepPreferencesOnUninstallSwitch = "/keeppreferences";
        public const string RunServiceSwitch = Globals.SWITCH_RUNNINGASSERVICE;
        public const string RunServiceParentIDSwitch = Globals.SWITCH_PARENTSERVICEPID;
        public const string PostUpdateArgName = "--post-update";
        public const string PostUpdateUserInitiatedArgName = "--post-update-user";
        public const string RestartedSwitch = "--restarted";
        public const string RelaunchPostUpdateSwitch = "/relaunchpostupdate";
        public const string RelaunchPostUpdateUserInitiatedSwitch = "/relaunchpostupdateuser";
        public const string DisableKillswitchSwitch = "/disablekillswitch";
        public const string V7MigrationSwitch = "/v7migration";

        public const string TempFile = "vpn-config.ovpn";

        public const string CHECKING = "Checking for updates";
        public const string CHECK_ANOTHER = "Another update check is already running";
        public const string CHECK_PAUSED = "Update checks are paused";
        public const string UNABLE_TO_CHECK_S_S = "Unable to check for updates.{0}{1}";
        public const string UPDATE_FAILED = "Update failed";

        public const string Connecting = "Connecting";
        public const string KillingAllOpenVpnProcesses = "Killing all OpenVPN processes";
        public const string FailedAsTryingToConnect = "Failed while trying to connect";

        /// <summary>
        /// Registry key (under HKLM) and value holding the DNS servers the VPN's address is moved
        /// to the front of.
        /// </summary>
        public const string InterfacesRegKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
        public const string NameserverKey = "NameServer";
        /// <summary>
        /// DNS server address the VPN tunnel hands out.
        /// </summary>
        public const string VpnDnsIp = "10.8.0.1";
    }
}
