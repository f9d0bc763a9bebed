/*
 * Runs a VPN provider on top of an ISDKWrapper. Initialise hooks the SDK's status, error and
 * traffic events and starts the SDK; the handlers then re-raise them as this provider's
 * connection, error and bandwidth events. Connect records the target location, resets usage, asks
 * the SDK to connect and then blocks until Connected or ConnectError fires or 60 seconds pass. The
 * kill-switch armed flag is kept locally and passed to the SDK when disconnecting. Connect throws
 * until Initialise has supplied a wrapper, while most other members quietly return defaults.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utilizr.Logging;
using Utilizr.Util;
using vpn.wrapper;
using Utilizr.Vpn;
using Ipc.Protos.Vpn;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using Utilizr.Extensions;

namespace VPN
{
    public class PangoVpnProvider : IVpnProvider
    {
        /// <summary>
        /// Null until Initialise runs; members that use ?. on it return defaults until then.
        /// </summary>
        private ISDKWrapper? _sdkWrapper;
        /// <summary>
        /// Location of the latest Connect call. It is passed as the user context of every raised
        /// event and is the fallback server id when the SDK reports no connected location.
        /// </summary>
        private LocationWrapper? _lastConnectionAttempt;

        public BandwidthUsage Usage { get; private set; }

        /// <summary>
        /// Set when the SDK reports Connected or by SetLastConnectedTimestamp, and cleared on
        /// Disconnected.
        /// </summary>
        private DateTime? _lastConnectedTimestamp;

        public TimeSpan ConnectedDuration
        {
            get
            {
                if (!_lastConnectedTimestamp.HasValue)
                {
                    return TimeSpan.Zero;
                }

                // For example, connected at 10:00:00 UTC and read at 10:05:30 UTC gives 5 minutes
                // 30 seconds.
                return DateTime.UtcNow - _lastConnectedTimestamp.Value;
            }
        }

        public bool IsConnected => _sdkWrapper?.CurrentStatus == ConnectionStatus.Connected;

        /// <summary>
        /// Prefers the SDK's live connected location and falls back to the last attempted one, so
        /// it is null only when neither exists.
        /// </summary>
        public string? CurrentServer => _sdkWrapper?.ConnectedLocation()?.Id ?? _lastConnectionAttempt?.Id;

        public event ConnectionStateHandler? Connecting;
        public event ConnectionStateHandler? Connected;
        public event ConnectionStateHandler? Disconnecting;
        public event ConnectionStateHandler? Disconnected;
        public event ConnectionStateHandler? ConnectError;
        public event EventHandler<BandwidthUsage>? BandwidthUsageUpdated;
        public event EventHandler? TapDriverInstallationRequired;

        public bool IsKillSwitchArmed { get; private set; }

        private readonly string _logCat = "pango_vpn_provider";

        public PangoVpnProvider()
        {
            Usage = new BandwidthUsage();
        }

        public void Initialize(UserPassHandler userPass)
        {

        }

        public async Task Initialise(ISDKWrapper sdkWrapper)
        {
            Log.Info(_logCat, "Setting initialised client");
            // The handlers are attached before InitialiseSDK is awaited, so events raised during
            // initialisation are already forwarded.
            _sdkWrapper = sdkWrapper;

            _sdkWrapper.DataTransferUpdate += SdkWrapper_DataTransferUpdate;
            _sdkWrapper.ErrorRaised += SdkWrapper_ErrorRaised;
            _sdkWrapper.VpnConnectionStatusChanged += SdkWrapper_VpnConnectionStatusChanged;

            await _sdkWrapper.InitialiseSDK();
        }

        private void SdkWrapper_VpnConnectionStatusChanged(object? sender, ConnectionStatus e)
        {
            Log.Info(_logCat, $"status changed '{e}' [{CurrentServer}]");

            // Listeners always get a non-null host string, even before any location is known.
            var server = CurrentServer ?? string.Empty;

            switch (e)
            {
                case ConnectionStatus.Connecting:
                    Connecting?.Invoke(sender, server, null, _lastConnectionAttempt);
                    break;
                case ConnectionStatus.Connected:
                    // Stamped before Connected is raised, so handlers that read ConnectedDuration
                    // see a fresh near-zero value.
                    _lastConnectedTimestamp = DateTime.UtcNow;
                    Connected?.Invoke(sender, server, null, _lastConnectionAttempt);
                    break;
                case ConnectionStatus.Disconnecting:
                    Disconnecting?.Invoke(sender, server, null, _lastConnectionAttempt);
                    break;
                case ConnectionStatus.Disconnected:
                    Disconnected?.Invoke(sender, server, null, _lastConnectionAttempt);
                    // Cleared only after Disconnected is raised, so handlers can still read the
                    // session's duration.
                    _lastConnectedTimestamp = null;
                    break;
            }
        }

        private void SdkWrapper_ErrorRaised(object? sender, SdkErrorWrapper e)
        {
            Log.Info(_logCat, $"Raising error {e.Code}: {e.Message}");
            // Prefers the attempted location over the live one, so a failed connect is attributed
            // to the server being tried.
            var server = _lastConnectionAttempt?.Id ?? CurrentServer ?? string.Empty;
            ConnectError?.Invoke(sender, server, new Exception($"{e.Code}: {e.Message}"), _lastConnectionAttempt);
        }

        private void SdkWrapper_DataTransferUpdate(object? sender, TrafficEventWrapper e)
        {
            Usage.Update(e.Tx, e.Rx);
            // The same shared Usage instance is passed each time, so handlers see the running
            // totals rather than a copy.
            BandwidthUsageUpdated?.Invoke(this, Usage);
        }

        /// <summary>
        /// Raises Disconnecting at once, waits two seconds, then disconnects; being async void, the
        /// caller returns before the disconnect happens.
        /// </summary>
        public async void Abort()
        {
            Disconnecting?.Invoke(this, CurrentServer ?? string.Empty, null, _lastConnectionAttempt);
            await Task.Delay(2_000);
            Disconnect();
        }

        public async Task<string> Connect(IConnectionStartParams startParams)
        {
            // Only PangoConnectionStartParams is accepted; any other implementation makes this
            // cast throw InvalidCastException.
            var pParams = (PangoConnectionStartParams)startParams;
            Log.Info(_logCat, "Connecting attempt for " + pParams.ConnectInfo.Location.Id);
            // Throws when Initialise has not been called, and starts the SDK lazily if it is not
            // yet initialised.
            await AssertClientInitialised();
            Usage.Reset();
            // Recorded before connecting, so status events raised during the attempt carry this
            // location.
            _lastConnectionAttempt = pParams.ConnectInfo.Location;

            var mres = new ManualResetEventSlim(false);

            void completeTask(object? sender, string host, Exception? error, object? userContext = null)
            {
                mres.Set();
            }

            // Attached before the SDK call, so a Connected or ConnectError raised during that call
            // still releases the wait.
            ConnectError += completeTask;
            Connected += completeTask;

            var proxyUri = string.Empty;

            try
            {
                proxyUri = await _sdkWrapper!.Connect(pParams.ConnectInfo);

                // ReSharper disable once MethodHasAsyncOverloadWithCancellation
                if (!mres.Wait(60_000))
                {
                    Log.Warning(_logCat, "Timed out waiting for connect or error");
                }
            }
            finally
            {
                // Detached in finally so later events don't reach this wait handle, even when the
                // SDK Connect throws.
                ConnectError -= completeTask;
                Connected -= completeTask;
            }

            return proxyUri;
        }

        public void Disconnect()
        {
            Log.Info(_logCat, "Disconnecting " + CurrentServer);

            // When already disconnected, Disconnected is raised here without calling the SDK, so
            // callers still get a notification.
            if (_sdkWrapper?.CurrentStatus == ConnectionStatus.Disconnected)
            {
                Disconnected?.Invoke(this, CurrentServer ?? string.Empty, null, _lastConnectionAttempt);
                return;
            }

            // Without an initialised wrapper nothing is sent and no event is raised.
            if(_sdkWrapper?.Initialised == true)
            {
                var info = new DisconnectInfo();
                info.KeepKillSwitchEnabled = IsKillSwitchArmed;

                // Blocks synchronously; an SDK failure surfaces as an AggregateException from
                // Wait.
                _sdkWrapper.Disconnect(info).Wait();
            }
        }

        public async Task<KillSwitchState> GetKillSwitchState()
        {
            var state = new KillSwitchState
            {
                IsArmed = IsKillSwitchArmed
            };
            // IsEnabled stays at its default when there is no wrapper to ask.
            if (_sdkWrapper != null)
            {
                state.IsEnabled = await _sdkWrapper.GetKillswitchState();
            }
            return state;
        }

        public async Task EnableKillSwitch()
        {
            // The flag is set before the SDK call, so it stays armed even with no wrapper or if
            // the call fails.
            IsKillSwitchArmed = true;

            if (_sdkWrapper != null)
            {
                await _sdkWrapper.EnableKillswitch();
            }
        }

        public async Task DisableKillSwitch(bool keepArmedForNextConnection)
        {
            IsKillSwitchArmed = false;

            if (_sdkWrapper != null)
            {
                await _sdkWrapper.DisableKillswitch();
            }
        }

        public IEnumerable<ConnectionType> GetAvailableProtocols()
        {
            // The list is built on first use, and the same instance is returned on every later
            // call.
            _supportedProtocols ??=
            [
                ConnectionType.IPsec,
                ConnectionType.OpenVPN,
                ConnectionType.Hydra,
                ConnectionType.WireGuard
            ];
            return _supportedProtocols;
        }

        /// <summary>
        /// Tells the compiler that _sdkWrapper is non-null once this method returns normally.
        /// </summary>
        [MemberNotNull(nameof(_sdkWrapper))]
        private async Task AssertClientInitialised()
        {
            if (_sdkWrapper == null)
            {
                throw new InvalidOperationException("Provider has not been setup, no actions can be preformed");
            }

            if (!_sdkWrapper.Initialised)
            {
                await _sdkWrapper.InitialiseSDK();
            }
        }

        private List<ConnectionType>? _supportedProtocols;

        public void SetLastConnectedTimestamp(long lastConnectedVpnTimestampUtc)
        {
            // A positive value is converted as a UTC timestamp; zero or a negative value falls
            // back to the current time.
            _lastConnectedTimestamp = lastConnectedVpnTimestampUtc > 0
                ? lastConnectedVpnTimestampUtc.ToDateTime(DateTimeKind.Utc)
                : DateTime.UtcNow;
        }
    }
}
