namespace SecurityService.Services.Vpn
{
    /// <summary>
    /// Transport choices for OpenVpn.
    /// </summary>
    public enum OpenVpnProtocol
    {
        UDP,
        TCP
    }
}
