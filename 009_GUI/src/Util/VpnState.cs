namespace GUI.Util;

internal class VpnState
{
    private static VpnState? _instance;
    /// <summary>
    /// Lazy singleton with no locking, so two threads reading it first could each create an
    /// instance.
    /// </summary>
    public static VpnState Instance => _instance ??= new();

    /// <summary>
    /// Is a vpn connection active, dork could have been manually put up or because we are trying to connect
    /// </summary>
    public bool HasConnected { get; set; }

    /// <summary>
    /// If the vpn is currently connected, equal to vpn status "Connected"
    /// </summary>
    public bool IsConnected { get; set; }
    public bool UserRequestedDisconnect { get; set; }
    /// <summary>
    /// Clears per-attempt flags before a new connection; IsConnected is left as is.
    /// </summary>
    public void ResetForNewConnectionAttempt()
    {
        HasConnected = false;
        UserRequestedDisconnect = false;
    }
}
