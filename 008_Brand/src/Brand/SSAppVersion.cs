/*
 * Holds the application version as constants and builds the VPN SDK download and hash addresses.
 * The version text joins major, minor and build with a separator taken from StringLookup. Each SDK
 * address is a shared base, plus an architecture suffix, plus either a download suffix or a hash
 * suffix.
 */
using System;
using StringResources;

namespace Brand
{
    public static class SSAppVersion
    {
        public const int VERSION_MAJOR = 7;
        public const int VERSION_MINOR = 1;
        public const int VERSION_BUILD = 17;

        /// <summary>
        /// This literal is not derived from the three constants above, so it must be updated
        /// together with them.
        /// </summary>
        public const string ASSEMBLY_VERSION = "7.1.17.0";

        public static string VERSION_STRING => $"{VERSION_MAJOR}{StringLookup.GetVersionSeparator()}{VERSION_MINOR}{StringLookup.GetVersionSeparator()}{VERSION_BUILD}";

        public const string V5_LIVE_LEGACY_V6_DOWNLOAD_OLD_WIN_10 = "5.24.38";

        public const string VPN_SDK_VERSION = "3.0.0.572";
        public const string VPN_DOWNLOAD_BASE_URL_PROD = "https://install.vendor.example/windows/pangovpn";
        public const string VPN_SDK_NAME_X86 = "UnifiedSDK.Service-x86";
        public const string VPN_SDK_NAME_X64 = "UnifiedSDK.Service-x64";
        public const string VPN_SDK_NAME_ARM64 = "UnifiedSDK.Service-arm64";

        public static string VPN_SDK_VERSION_BASE_DOWNLOAD => StringLookup.GetVpnSdkBaseDownloadUrl();

        /// <summary>
        /// The download and hash addresses share this prefix and differ only in their final suffix;
        /// the x64 and arm64 pairs follow the same pattern.
        /// </summary>
        private static string VpnSdkX86 => VPN_SDK_VERSION_BASE_DOWNLOAD + StringLookup.GetX86Suffix();
        public static string VpnSdkX86Download => VpnSdkX86 + StringLookup.GetDownloadSuffix();
        public static string VpnSdkX86Hash => VpnSdkX86 + StringLookup.GetHashSuffix();

        private static string VpnSdkX64 => VPN_SDK_VERSION_BASE_DOWNLOAD + StringLookup.GetX64Suffix();
        public static string VpnSdkX64Download => VpnSdkX64 + StringLookup.GetDownloadSuffix();
        public static string VpnSdkX64Hash => VpnSdkX64 + StringLookup.GetHashSuffix();

        private static string VpnSdkArm64 => VPN_SDK_VERSION_BASE_DOWNLOAD + StringLookup.GetArm64Suffix();
        public static string VpnSdkArm64Download => VpnSdkArm64 + StringLookup.GetDownloadSuffix();
        public static string VpnSdkArm64Hash => VpnSdkArm64 + StringLookup.GetHashSuffix();

        public static Version Version { get; } = new Version(VERSION_MAJOR, VERSION_MINOR, VERSION_BUILD);
    }
}
