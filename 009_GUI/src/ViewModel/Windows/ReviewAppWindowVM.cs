/*
 * Two enums that name the product a review request concerns and the feature area the request is
 * attributed to.
 */
namespace GUI.ViewModel.Windows
{
    public enum ReviewProduct
    { 
        TotalAV,
        ScanGuard,
        PcProtect,
        TotalVPN,
    }

    public enum ReviewAppSource
    {
        JunkClean,
        BrowserClean,
        MalwareScan,
        Vpn,
        DisableStartup,
        DataBreach,
        TotalWebShield,
        TotalAdblock
    }
}
