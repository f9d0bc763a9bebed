// Stand-in for the vendor's VPN SDK (UnifiedSDK.*): requests and responses of the calls the wrapper makes.
using System.Collections.Generic;
using UnifiedSDK.Core.Model;
using UnifiedSDK.Core.Model.Enums;

namespace UnifiedSDK.Core.RPC
{
    public class MethodResponse
    {
        public ResponseResult Result { get; set; } = ResponseResult.Ok;
        public string Message { get; set; } = string.Empty;
    }

    /// <summary>
    /// Pipes the SDK talks to its engine over; this in-process stand-in opens none.
    /// </summary>
    public class PipeOptions
    {
        public static PipeOptions CreateWithFixedNaming(string commandPipeName, string eventPipeName)
        {
            return new PipeOptions();
        }
    }

    public class InitializeRequest
    {
        public string BaseUri { get; set; }
        public string CarrierId { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string AppVersion { get; set; }
    }

    public class LoginRequest
    {
        public string Method { get; set; }
        public string Token { get; set; }
    }

    public class LoginResponse : MethodResponse
    {
        public string AccessToken { get; set; }
    }

    public class LogoutRequest
    {
        public string AccessToken { get; set; }
    }

    public class GetLocationsRequest
    {
        public Protocol Protocol { get; set; }
        public string AccessToken { get; set; }
    }

    public class GetLocationsResponse : MethodResponse
    {
        public List<Location> Locations { get; set; } = new List<Location>();
        public List<VpnCustomLocation> VpnCustomLocations { get; set; } = new List<VpnCustomLocation>();
    }

    public class ConnectionStateResponse : MethodResponse
    {
        public OperationalState OperationalState { get; set; }
    }
}

namespace UnifiedSDK.Core.RPC.Vpn
{
    public class GetCredentialsRequest
    {
        public VpnNode VpnNode { get; set; }
        public bool WithCertificate { get; set; }
        public Protocol Protocol { get; set; }
        public string AccessToken { get; set; }
    }

    public class GetCredentialsResponse : MethodResponse
    {
        public Credentials Credentials { get; set; }
    }

    public class StartVpnRequest
    {
        public Credentials Credentials { get; set; }
        public bool WaitConnected { get; set; }
        public bool EnableTunnelLogging { get; set; }
        public bool EnablePreventIPLeak { get; set; }
        public bool EnableKillSwitch { get; set; }
        public bool EnableRouteViaVpn { get; set; }
        public string AccessToken { get; set; }
    }

    public class StopVpnRequest
    {
        public bool KeepKillSwitchEnabled { get; set; }
    }
}

namespace UnifiedSDK.Core.RPC.Bypass
{
    public class UpdateBypassDomainsRequest
    {
        public List<string> Domains { get; set; } = new List<string>();
    }

    public class EnableBypassRequest
    {
    }

    public class BypassDomainsRequest
    {
        public UpdateBypassDomainsRequest UpdateBypassDomains { get; set; }
        public EnableBypassRequest Enable { get; set; }
    }

    public class BypassDomainsResponse
    {
        public MethodResponse UpdateBypassDomains { get; set; }
    }
}

namespace UnifiedSDK.Core.RPC.RouteViaVpn
{
    public class UpdateRouteViaVpnDomainsRequest
    {
        public List<string> Domains { get; set; } = new List<string>();
    }

    public class RouteViaVpnDomainsRequest
    {
        public UpdateRouteViaVpnDomainsRequest UpdateRouteViaVpnDomains { get; set; }
    }

    public class RouteViaVpnDomainsResponse
    {
        public MethodResponse UpdateRouteViaVpnDomains { get; set; }
    }
}
