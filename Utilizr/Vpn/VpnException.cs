using System;

namespace Utilizr.Vpn
{
    /// <summary>
    /// State of a VPN connection.
    /// </summary>
    public enum ConnectionState
    {
        NOT_CONNECTED,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected,
    }

    /// <summary>
    /// A VPN operation that failed.
    /// </summary>
    public class VpnException : Exception
    {
        public VpnException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
