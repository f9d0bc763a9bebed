/*
 * Wraps an SDK ConnectInfo as provider-neutral start parameters. The connection type comes from
 * the requested protocol, and the hostname and context both come from the target location.
 */
using Utilizr.Vpn;

namespace VPN
{
    public class PangoConnectionStartParams : IConnectionStartParams
    {
        public ConnectionType ConnectionType
        {
            get
            {
                return ConnectInfo.Protocol switch
                {
                    vpn.wrapper.ConnectProtocol.IPSEC => ConnectionType.IPsec,
                    vpn.wrapper.ConnectProtocol.OPEN_VPN => ConnectionType.OpenVPN,
                    vpn.wrapper.ConnectProtocol.HYDRA => ConnectionType.Hydra,
                    _ => ConnectionType.WireGuard,
                };
            }
        }

        public string Hostname { get; set; }
        public object Context { get; set; }

        public vpn.wrapper.ConnectInfo ConnectInfo { get; }

        public PangoConnectionStartParams(vpn.wrapper.ConnectInfo info)
        {
            ConnectInfo = info;
            Context = info.Location;
            // The hostname is the location's Id rather than an address, so it matches the server
            // id the provider reports in its events.
            Hostname = info.Location.Id;
        }
    }
}
