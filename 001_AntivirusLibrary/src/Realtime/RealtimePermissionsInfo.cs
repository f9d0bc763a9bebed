/*
 * Read-only value carrying whether realtime protection can be enabled and the WSC licence expiry,
 * both fixed at construction.
 */
namespace AntivirusLibrary.Realtime;

public struct RealtimePermissionsInfo
{
    public RealtimePermissionsInfo(bool canEnable, DateTime wscLicenceExpiry)
    {
        WscLicenceExpiry = wscLicenceExpiry;
        CanEnable = canEnable;
    }
    
    public DateTime WscLicenceExpiry { get; }
    public bool CanEnable { get; }
}
