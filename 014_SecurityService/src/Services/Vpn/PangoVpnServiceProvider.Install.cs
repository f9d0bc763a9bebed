using Brand;

namespace SecurityService.Services.Vpn;

public partial class PangoVpnServiceProvider
{
    /// <summary>
    /// The VPN SDK version this build installs; each version gets its own folder under
    /// VpnRootInstallPath.
    /// </summary>
    public static string CurrentIteration => SSAppVersion.VPN_SDK_VERSION;

    public static string SsSdkVersion => SSAppVersion.VPN_SDK_VERSION;

    public const string VpnSdkFolder = "VPN";

    /// <summary>
    /// The SDK's files inside a version folder: its binaries folder, the core libraries and the
    /// service program of the SDK.
    /// </summary>
    public const string PangoSDK_BinDir = "bin";
    public const string PangoSDK_CoreDllPattern = "*.dll";
    public static string PangoSDK_NetInteropExeName => $"{SSAppVersion.VPN_SDK_NAME_X64.Split('-')[0]}*.exe";

    /// <summary>
    /// User name the service signs in to the SDK with; the SDK is given an empty password.
    /// </summary>
    public const string SsSdkUsername = "security-service";
}
