/*
 * Describes one VPN server: its id, display name, per-protocol hostnames and addresses, sort key
 * and nearest flag. IsFavourite is its only settable member.
 */
namespace SecurityService.Services.Vpn;

public interface IVpnServer
{
    string Id { get; }
    string DisplayNameUpper { get; }
    string[] Ikev2Hostnames { get; }
    string[] OpenVpnIpAddresses { get; }
    string SortAscValue { get; }
    bool IsFavourite { get; set; }
    bool IsNearest { get; }

    void InvalidateLocale(string ieftLanguageTag);
}
