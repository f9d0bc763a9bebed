/*
 * Tracks the Wi-Fi networks that the machine's WLAN interfaces are connected to, and raises
 * ConnectionDetected for each one whose SSID was absent from the previous scan. The constructor
 * runs one scan and subscribes to NetworkChange.NetworkAddressChanged, so every address change
 * triggers a rescan. Update gets the connected list from GetWifiConnections, compares it by SSID
 * with the _connections snapshot, raises an event per new network, then replaces the snapshot,
 * which IsWifiSecure also reads. On an invalid-handle Win32 error it drops the WLAN client, waits
 * a second and retries, up to MAX_UPDATE_CALL_DEPTH attempts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using Utilizr.Logging;
using Utilizr.Logging.Loggers;
using Utilizr.Async;
using System.Security.Principal;
using System.ComponentModel;

namespace SecurityService.Util.WifiWatcher;

public class NetworkItem
{
    /// <summary>
    /// Decoded from the raw SSID bytes by GetSSID on each read, so it always reflects the current
    /// NetworkInfo.
    /// </summary>
    public string? SSID => WifiWatcher.GetSSID(NetworkInfo.dot11Ssid);

    public bool SecureConnection => NetworkInfo.securityEnabled;

    public Wlan.WlanAvailableNetwork NetworkInfo { get; set; }
}

public class WifiWatcher
{
    // The total amount of times to call update
    public const int MAX_UPDATE_CALL_DEPTH = 10;

    private List<NetworkInterface> _wirelessAdapters = new();

    private WlanClient? _wlanClient;

    /// <summary>
    /// Connections are stored so we can detect new connections
    /// </summary>
    private List<Wlan.WlanAvailableNetwork> _connections = new();

    /// <summary>
    /// Each read re-enumerates the adapters and logs every wireless one, so the list is always
    /// fresh but never cached.
    /// </summary>
    private List<NetworkInterface> WirelessAdapters
    {
        get
        {
            GetWirelessAdaptorsList();
            return _wirelessAdapters;
        }
    }

    private Logger _logger = Log.GetLogger(nameof(WifiWatcher));

    /// <summary>
    /// Raised synchronously on whichever thread ran Update: the constructing thread or the
    /// NetworkAddressChanged callback thread.
    /// </summary>
    public event WifiConnectionDetected? ConnectionDetected;

    public WifiWatcher()
    {
        SetUp();
        // This first scan fills _connections, so networks already connected at construction are
        // not reported to handlers attached afterwards.
        Update(0);
    }

    private void SetUp()
    {
        NetworkChange.NetworkAddressChanged += (sender, e) =>
        {
            Update(0);
        };
    }

    private void Update(int depth = 0)
    {
        // Each ERROR_INVALID_HANDLE retry passes depth + 1, so one trigger makes at most 10
        // attempts (depth 0 to 9).
        if (depth >= MAX_UPDATE_CALL_DEPTH)
        {
            return;
        }

        try
        {
            // Created lazily so that a client discarded after ERROR_INVALID_HANDLE is rebuilt on
            // the next attempt.
            _wlanClient ??= new WlanClient();
            List<Wlan.WlanAvailableNetwork> newConnections = GetWifiConnections();

            // get any new wifi connections
            List<Wlan.WlanAvailableNetwork> newWifiConnections =
                newConnections.Where(m => !_connections.Any(a => GetSSID(m.dot11Ssid) == GetSSID(a.dot11Ssid)))
                    .ToList();


            if (newWifiConnections.Count > 0)
            {
                foreach (Wlan.WlanAvailableNetwork wifiItem in newWifiConnections)
                {
                    var item = new NetworkItem { NetworkInfo = wifiItem };
                    log("Connection detected: " + GetSSID(wifiItem.dot11Ssid));
                    OnConnectionDetected(item);
                }
            }

            // The snapshot follows every scan, so a network that drops is forgotten and reported
            // again when it reconnects.
            _connections = newConnections;
        }
        catch (Win32Exception _ex)
        {
            // A stale client handle: discard the client, pause one second and retry with a fresh
            // one.
            if (_ex.NativeErrorCode == ErrorCodes.ERROR_INVALID_HANDLE)
            {
                log("Error calling _wlanClient.GetWirelessAvailableNetworkList: ERROR_INVALID_HANDLE");
                _wlanClient = null;
                Sleeper.Sleep(1000);
                Update(++depth);

            }
            else if (_ex.NativeErrorCode == ErrorCodes.ERROR_SERVICE_NOT_ACTIVE)
            {
                // The WLAN service is not running; no retry is made and the old snapshot is kept.
                log("Error calling _wlanClient.GetWirelessAvailableNetworkList: ERROR_SERVICE_NOT_ACTIVE");
            }
            else
            {
                log(_ex.Message);
            }
        }
        catch (Exception ex)
        {
            log(ex.Message);
        }
    }

    private void GetWirelessAdaptorsList()
    {
        // Cleared first so that repeated reads through WirelessAdapters do not accumulate
        // duplicates.
        _wirelessAdapters.Clear();
        foreach (NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
            {
                _wirelessAdapters.Add(nic);
                log($"Adapter: {nic.Name}\t\t\t{nic.OperationalStatus}");
            }
        }

        if (_wirelessAdapters.Count == 0)
        {
            Console.WriteLine("No wireless card - or card with wireless capability detected!");
        }
    }

    private List<Wlan.WlanAvailableNetwork> GetWifiConnections()
    {
        List<Wlan.WlanAvailableNetwork> wifiConnections = new();
        // Update assigns _wlanClient before calling this, which the null-forgiving operator relies
        // on.
        foreach (WlanClient.WlanInterface wlanInterface in _wlanClient!.Interfaces)
        {
            // The available list can hold several entries per SSID; each group keeps the entry
            // with the greatest profileName, so one with a saved profile name wins over one with
            // an empty name.
            foreach (Wlan.WlanAvailableNetwork wlanAvailableNetwork in wlanInterface.GetAvailableNetworkList(0)
                         .GroupBy(w => GetSSID(w.dot11Ssid))
                         .Select(g => g.OrderByDescending(i => i.profileName).First()).ToArray())
            {
                bool connected;
                try
                {
                    // A network counts as connected only when the current connection's profile
                    // name equals its SSID; any exception while reading the connection counts as
                    // not connected.
                    connected = wlanInterface.CurrentConnection.profileName == GetSSID(wlanAvailableNetwork.dot11Ssid);
                }
                catch
                {
                    connected = false;
                }

                if (connected)
                {
                    wifiConnections.Add(wlanAvailableNetwork);
                }
            }
        }

        return wifiConnections;
    }

    private void log(string message)
    {
        _logger.Info(message);
    }

    public class ErrorCodes
    {
        public const uint ERROR_SUCCESS = 0;
        public const uint ERROR_INVALID_HANDLE = 6;
        public const uint ERROR_SERVICE_NOT_ACTIVE = 0x426;

    }

    public bool IsWifiAdapterInstalled => WirelessAdapters.Count > 0;

    /// <summary>
    /// Reads the last snapshot only, so it is false before any connected network has been seen.
    /// </summary>
    public bool IsWifiSecure => _connections.Any(a => a.securityEnabled);

    public bool IsWifiEnabledMachine
    {
        get
        {
            // False while no client exists, for example when creating it in Update threw.
            if (_wlanClient == null)
            {
                return false;
            }

            return WirelessAdapters.Count > 0;
        }
    }

    internal static string? GetSSID(Wlan.Dot11Ssid ssid)
    {
        // Only the first SSIDLength bytes are decoded; bytes outside ASCII come out as '?'.
        return Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
    }

    protected virtual void OnConnectionDetected(NetworkItem item)
    {
        ConnectionDetected?.Invoke(this, item);
    }
}
