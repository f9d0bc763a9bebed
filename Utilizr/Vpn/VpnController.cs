using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utilizr.Logging;

namespace Utilizr.Vpn
{
    public interface IVpnController
    {
        BandwidthUsage Usage { get; }
        TimeSpan ConnectedDuration { get; }
        bool IsConnected { get; }
        bool IsInstallInProgress { get; set; }

        event ConnectionStateHandler Disconnected;
        event EventHandler BandwidthUpdated;
        event EventHandler DurationUpdate;

        string CurrentServer();
        Task<string> ConnectAsync(IConnectionStartParams startParams);
        Task DisconnectAsync();
    }

    /// <summary>
    /// Drives the VPN providers: a connection goes through the first provider that offers the
    /// requested protocol; its disconnects and bandwidth updates are passed on.
    /// </summary>
    public class VpnController : IVpnController
    {
        private const string LOG_CAT = "vpn-controller";

        private readonly IVpnProvider[] _providers;
        private readonly bool _raiseDurationUpdates;
        private readonly object _lock = new object();
        /// <summary>
        /// Returned by Usage while no provider is active, so callers always get an object; nothing
        /// ever updates it, so it stays at zero.
        /// </summary>
        private readonly BandwidthUsage _noUsage = new BandwidthUsage();
        private IVpnProvider _active;
        private Timer _durationTimer;

        public event ConnectionStateHandler Disconnected;
        public event EventHandler BandwidthUpdated;
        public event EventHandler DurationUpdate;

        /// <param name="userPassHandler">Gives the credentials for a protocol; handed to every provider.</param>
        /// <param name="raiseDurationUpdates">Raise DurationUpdate every second while connected.</param>
        public VpnController(UserPassHandler userPassHandler, bool raiseDurationUpdates, params IVpnProvider[] providers)
        {
            // A null provider list becomes empty, and every ConnectAsync then throws
            // NotSupportedException.
            _providers = providers ?? Array.Empty<IVpnProvider>();
            _raiseDurationUpdates = raiseDurationUpdates;

            foreach (var provider in _providers)
            {
                provider.Initialize(userPassHandler);
                // Handlers go on every provider, not only the active one. A provider that was
                // switched away from still stops the timer and raises Disconnected.
                provider.Connected += (s, host, error, ctx) => StartDurationTimer();
                provider.Disconnected += (s, host, error, ctx) =>
                {
                    StopDurationTimer();
                    Disconnected?.Invoke(this, host, error, ctx);
                };
                provider.BandwidthUsageUpdated += (s, usage) => BandwidthUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Read under the same lock that ConnectAsync swaps it under.
        /// </summary>
        private IVpnProvider Active
        {
            get
            {
                lock (_lock)
                {
                    return _active;
                }
            }
        }

        public BandwidthUsage Usage => Active?.Usage ?? _noUsage;

        public TimeSpan ConnectedDuration => Active?.ConnectedDuration ?? TimeSpan.Zero;

        public bool IsConnected => Active?.IsConnected ?? false;

        public bool IsInstallInProgress { get; set; }

        public string CurrentServer() => Active?.CurrentServer;

        /// <summary>
        /// Connects through the first provider offering the protocol (any provider for Automatic),
        /// disconnecting another provider first. Returns what the provider returns (the country code).
        /// </summary>
        public async Task<string> ConnectAsync(IConnectionStartParams startParams)
        {
            // Automatic takes the first provider in constructor order. Otherwise that order
            // decides between providers offering the same protocol.
            var provider = _providers.FirstOrDefault(p => startParams.ConnectionType == ConnectionType.Automatic
                                                          || p.GetAvailableProtocols().Contains(startParams.ConnectionType))
                           ?? throw new NotSupportedException($"No VPN provider offers {startParams.ConnectionType}");

            IVpnProvider previous;
            // The new provider becomes active before the old one is disconnected, so Usage,
            // IsConnected and CurrentServer already report the new one during the switch.
            lock (_lock)
            {
                previous = _active;
                _active = provider;
            }

            // The same provider is not disconnected first; Connect is simply called on it again.
            if (previous != null && previous != provider && previous.IsConnected)
            {
                Log.Info(LOG_CAT, "Disconnecting the previous provider before connecting");
                await Task.Run(previous.Disconnect).ConfigureAwait(false);
            }

            Log.Info(LOG_CAT, "Connecting to {0} over {1}", startParams.Hostname, startParams.ConnectionType);
            return await provider.Connect(startParams).ConfigureAwait(false);
        }

        public Task DisconnectAsync()
        {
            var provider = Active;
            // Disconnect runs on the thread pool. With no provider ever chosen there is nothing to
            // do.
            return provider == null ? Task.CompletedTask : Task.Run(provider.Disconnect);
        }

        private void StartDurationTimer()
        {
            if (!_raiseDurationUpdates)
                return;
            lock (_lock)
            {
                // Disposing the old timer first keeps a single timer when Connected is raised
                // again without a Disconnected in between.
                _durationTimer?.Dispose();
                // First tick one second after connecting, then every second; ticks run on
                // thread-pool threads.
                _durationTimer = new Timer(_ => DurationUpdate?.Invoke(this, EventArgs.Empty), null, 1000, 1000);
            }
        }

        private void StopDurationTimer()
        {
            lock (_lock)
            {
                _durationTimer?.Dispose();
                _durationTimer = null;
            }
        }
    }
}
