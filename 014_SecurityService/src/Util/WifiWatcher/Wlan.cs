using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SecurityService.Util.WifiWatcher;

/// <summary>
/// Native WLAN API (wlanapi.dll) declarations the watcher reads networks through.
/// </summary>
public static class Wlan
{
    /// <summary>
    /// Version 2 requests the Vista-and-later API. The constructor discards the version actually
    /// negotiated.
    /// </summary>
    public const uint WLAN_CLIENT_VERSION_VISTA = 2;

    /// <summary>
    /// The WLAN functions return their Win32 error code, so SetLastError is not needed.
    /// ThrowIfError checks the returned value.
    /// </summary>
    [DllImport("wlanapi.dll")]
    public static extern int WlanOpenHandle(uint clientVersion, IntPtr reserved, out uint negotiatedVersion, out IntPtr clientHandle);

    [DllImport("wlanapi.dll")]
    public static extern int WlanCloseHandle(IntPtr clientHandle, IntPtr reserved);

    [DllImport("wlanapi.dll")]
    public static extern int WlanEnumInterfaces(IntPtr clientHandle, IntPtr reserved, out IntPtr interfaceList);

    [DllImport("wlanapi.dll")]
    public static extern int WlanGetAvailableNetworkList(IntPtr clientHandle, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid, uint flags, IntPtr reserved, out IntPtr availableNetworkList);

    [DllImport("wlanapi.dll")]
    public static extern int WlanQueryInterface(IntPtr clientHandle, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid, WlanIntfOpcode opCode, IntPtr reserved, out int dataSize, out IntPtr data, out int opcodeValueType);

    /// <summary>
    /// The caller owns the lists and buffers the WLAN calls return, and they must be released
    /// through this function.
    /// </summary>
    [DllImport("wlanapi.dll")]
    public static extern void WlanFreeMemory(IntPtr memory);

    public enum WlanIntfOpcode
    {
        CurrentConnection = 7,
    }

    public enum WlanInterfaceState
    {
        NotReady = 0,
        Connected = 1,
        AdHocNetworkFormed = 2,
        Disconnecting = 3,
        Disconnected = 4,
        Associating = 5,
        Discovering = 6,
        Authenticating = 7,
    }

    /// <summary>
    /// Field order and sizes must match the native struct, because entries are read by offset: 16 +
    /// 512 + 4 = 532 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WlanInterfaceInfo
    {
        public Guid interfaceGuid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string interfaceDescription;
        public WlanInterfaceState isState;
    }

    /// <summary>
    /// Only the first SSIDLength bytes, at most 32, hold the name. The rest is padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Dot11Ssid
    {
        public uint SSIDLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] SSID;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WlanAvailableNetwork
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string profileName;
        public Dot11Ssid dot11Ssid;
        public int dot11BssType;
        public uint numberOfBssids;
        /// <summary>
        /// bool marshals as a 4-byte BOOL by default, which matches the native field size.
        /// </summary>
        public bool networkConnectable;
        public uint wlanNotConnectableReason;
        /// <summary>
        /// Private fields still take up their space, and removing one shifts every later field. The
        /// whole struct is 628 bytes.
        /// </summary>
        private uint numberOfPhyTypes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private int[] dot11PhyTypes;
        public bool morePhyTypes;
        public uint wlanSignalQuality;
        public bool securityEnabled;
        public int dot11DefaultAuthAlgorithm;
        public int dot11DefaultCipherAlgorithm;
        public uint flags;
        private uint reserved;
    }

    /// <summary>
    /// Only the first native fields are declared, and PtrToStructure copies just this prefix.
    /// Fields can be added only in native order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WlanConnectionAttributes
    {
        public WlanInterfaceState isState;
        public int wlanConnectionMode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string profileName;
    }

    /// <summary>
    /// A non-zero result of a WLAN call becomes a Win32Exception carrying that code.
    /// </summary>
    public static void ThrowIfError(int win32ErrorCode)
    {
        if (win32ErrorCode != 0)
        {
            throw new Win32Exception(win32ErrorCode);
        }
    }
}

/// <summary>
/// A handle on the WLAN service and the wireless interfaces it reports.
/// </summary>
public class WlanClient
{
    private readonly IntPtr _clientHandle;

    public WlanClient()
    {
        Wlan.ThrowIfError(Wlan.WlanOpenHandle(Wlan.WLAN_CLIENT_VERSION_VISTA, IntPtr.Zero, out _, out _clientHandle));
    }

    /// <summary>
    /// Each interface holds a reference to its client, so the handle stays open while any
    /// WlanInterface is reachable.
    /// </summary>
    ~WlanClient()
    {
        Wlan.WlanCloseHandle(_clientHandle, IntPtr.Zero);
    }

    public WlanInterface[] Interfaces
    {
        get
        {
            Wlan.ThrowIfError(Wlan.WlanEnumInterfaces(_clientHandle, IntPtr.Zero, out IntPtr listPtr));
            try
            {
                // WLAN_INTERFACE_INFO_LIST: DWORD count, DWORD index, then the entries.
                int count = Marshal.ReadInt32(listPtr);
                int size = Marshal.SizeOf<Wlan.WlanInterfaceInfo>();
                var interfaces = new WlanInterface[count];
                for (int i = 0; i < count; i++)
                {
                    // Entries start after the two 4-byte header fields. Entry i sits at 8 + i *
                    // 532, so entry 1 begins at byte 540.
                    var info = Marshal.PtrToStructure<Wlan.WlanInterfaceInfo>(listPtr + 8 + i * size);
                    interfaces[i] = new WlanInterface(this, info);
                }
                return interfaces;
            }
            finally
            {
                // PtrToStructure has already copied each entry, so the returned values stay valid
                // after the free. The free also runs when a read throws.
                Wlan.WlanFreeMemory(listPtr);
            }
        }
    }

    public class WlanInterface
    {
        private readonly WlanClient _client;
        private readonly Wlan.WlanInterfaceInfo _info;

        internal WlanInterface(WlanClient client, Wlan.WlanInterfaceInfo info)
        {
            _client = client;
            _info = info;
        }

        public Wlan.WlanAvailableNetwork[] GetAvailableNetworkList(uint flags)
        {
            Wlan.ThrowIfError(Wlan.WlanGetAvailableNetworkList(_client._clientHandle, _info.interfaceGuid, flags, IntPtr.Zero, out IntPtr listPtr));
            try
            {
                // WLAN_AVAILABLE_NETWORK_LIST: DWORD count, DWORD index, then the entries.
                int count = Marshal.ReadInt32(listPtr);
                int size = Marshal.SizeOf<Wlan.WlanAvailableNetwork>();
                var networks = new Wlan.WlanAvailableNetwork[count];
                for (int i = 0; i < count; i++)
                {
                    // The header layout is the same. With 628-byte entries, entry 1 begins at 8 +
                    // 628 = 636.
                    networks[i] = Marshal.PtrToStructure<Wlan.WlanAvailableNetwork>(listPtr + 8 + i * size);
                }
                return networks;
            }
            finally
            {
                Wlan.WlanFreeMemory(listPtr);
            }
        }

        /// <summary>
        /// Throws Win32Exception when the interface has no connection.
        /// </summary>
        public Wlan.WlanConnectionAttributes CurrentConnection
        {
            get
            {
                // The opcode decides what type the buffer holds. CurrentConnection returns
                // connection attributes, and the reported size is not checked.
                Wlan.ThrowIfError(Wlan.WlanQueryInterface(_client._clientHandle, _info.interfaceGuid, Wlan.WlanIntfOpcode.CurrentConnection, IntPtr.Zero, out _, out IntPtr data, out _));
                try
                {
                    return Marshal.PtrToStructure<Wlan.WlanConnectionAttributes>(data);
                }
                finally
                {
                    Wlan.WlanFreeMemory(data);
                }
            }
        }
    }
}
