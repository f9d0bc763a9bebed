// Stand-in for the vendor's VPN SDK (UnifiedSDK.*): the enums the wrapper reads.
namespace UnifiedSDK.Core.Model.Enums
{
    public enum OperationalState
    {
        Disconnected,
        Connecting,
        Connected,
        DirectConnection,
    }

    public enum ResponseResult
    {
        Ok,
        UNAUTHORIZED,
        SDK_NOT_INITIALIZED,
        NOT_FOUND,
    }

    public enum Protocol
    {
        AUTO,
        TCP,
        UDP,
        IPSec,
        WireGuard,
        EHYDRA1,
        EHYDRA2,
    }

    public enum MessageFormat
    {
        Standard,
    }

    public enum SdkError
    {
        None,
        ConnectionFailed,
    }

    public enum LogLevel
    {
        Debug,
        Info,
        Error,
    }
}
