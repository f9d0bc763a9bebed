/*
 * Enums shared by the wrapper types. Each DEFAULT member aliases another member, so the two
 * compare equal.
 */
namespace vpn.wrapper
{
    public enum ConnectProtocol
    {
        IPSEC = 0,
        OPEN_VPN = 1,
        WIREGUARD = 2,
        IKEv2 = 3,
        HYDRA = 4,
        /// <summary>
        /// DEFAULT has WIREGUARD's value 2, so the two cannot be told apart at runtime.
        /// </summary>
        DEFAULT = WIREGUARD
    }

    public enum SplitTunnelMode
    {
        OFF = 0,
        BYPASS = 1,
        ROUTE = 2
    }

    public enum ConnectTransport
    {
        ANY = 0,
        TCP = 1,
        UDP = 2,
        DEFAULT = ANY
    }

    public enum ConnectionStatus
    {
        Connecting = 0,
        Connected = 1,
        Disconnecting = 2,
        Disconnected = 3,
        DEFAULT = Connecting
    }
}
