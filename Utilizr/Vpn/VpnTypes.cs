using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;

namespace Utilizr.Vpn
{
    /// <summary>
    /// VPN protocols a connection can use.
    /// </summary>
    public enum ConnectionType
    {
        Automatic,
        IPsec,
        OpenVPN,
        Hydra,
        WireGuard,
        WireguardUserSpace,
        PangoWireguardKernel,
    }

    /// <summary>
    /// What a provider needs to start a connection.
    /// </summary>
    public interface IConnectionStartParams
    {
        ConnectionType ConnectionType { get; }
        string Hostname { get; set; }

        /// <summary>Caller's object, handed back with the connection's events.</summary>
        object Context { get; set; }
    }

    public delegate void ConnectionStateHandler(object sender, string host, Exception error, object userContext = null);

    /// <summary>
    /// Credentials for a connection.
    /// </summary>
    public class UserPass
    {
        public UserPass(string username, SecureString password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }
        public SecureString Password { get; }
    }

    public delegate UserPass UserPassHandler(ConnectionType type);

    /// <summary>
    /// Traffic of the current connection: byte totals and the rates between the last two updates.
    /// </summary>
    public class BandwidthUsage
    {
        private readonly object _lock = new object();
        private DateTime _lastUpdateUtc;

        public long TxBytes { get; private set; }
        public long RxBytes { get; private set; }
        public long TxBytesPerSecond { get; private set; }
        public long RxBytesPerSecond { get; private set; }

        /// <summary>
        /// Records new totals sent (tx) and received (rx).
        /// </summary>
        public void Update(long tx, long rx)
        {
            lock (_lock)
            {
                var now = DateTime.UtcNow;
                if (_lastUpdateUtc != default)
                {
                    var seconds = (now - _lastUpdateUtc).TotalSeconds;
                    if (seconds > 0)
                    {
                        TxBytesPerSecond = (long)(Math.Max(0, tx - TxBytes) / seconds);
                        RxBytesPerSecond = (long)(Math.Max(0, rx - RxBytes) / seconds);
                    }
                }
                TxBytes = tx;
                RxBytes = rx;
                _lastUpdateUtc = now;
            }
        }

        public void Reset()
        {
            lock (_lock)
            {
                TxBytes = RxBytes = TxBytesPerSecond = RxBytesPerSecond = 0;
                _lastUpdateUtc = default;
            }
        }
    }

    /// <summary>
    /// A VPN implementation driven by the VPN controller.
    /// </summary>
    public interface IVpnProvider
    {
        BandwidthUsage Usage { get; }
        TimeSpan ConnectedDuration { get; }
        bool IsConnected { get; }
        string CurrentServer { get; }
        bool IsKillSwitchArmed { get; }

        event ConnectionStateHandler Connecting;
        event ConnectionStateHandler Connected;
        event ConnectionStateHandler Disconnecting;
        event ConnectionStateHandler Disconnected;
        event ConnectionStateHandler ConnectError;
        event EventHandler<BandwidthUsage> BandwidthUsageUpdated;
        event EventHandler TapDriverInstallationRequired;

        void Initialize(UserPassHandler userPass);
        void Abort();
        Task<string> Connect(IConnectionStartParams startParams);
        void Disconnect();
        Task EnableKillSwitch();
        Task DisableKillSwitch(bool keepArmedForNextConnection);
        IEnumerable<ConnectionType> GetAvailableProtocols();
        void SetLastConnectedTimestamp(long lastConnectedVpnTimestampUtc);
    }
}
